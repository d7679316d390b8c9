/// <summary>
/// Kinds of etc items (EtcItemTableData.type); etItP1 is the unit experience potion.
/// </summary>
public enum eEtcItemType
{
	None = 0,
	etItP1 = 1,
}
