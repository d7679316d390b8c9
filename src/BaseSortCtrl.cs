/// <summary>
/// The base of the player-data holders (UserData, Leader); they add nothing to it yet.
/// </summary>
public class BaseSortCtrl
{
}
