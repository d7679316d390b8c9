/// <summary>
/// A unit's equipped item slot in the power calculation record (SMonForPower).
/// </summary>
public struct IpIt_Mon
{
}
