/// <summary>
/// Kinds of etc items (EtcItemTableData.type); etItP1 is the unit experience potion, etItRef the
/// forge's reinforce stone (its val the exp it gives).
/// </summary>
public enum eEtcItemType
{
	None = 0,
	etItP1 = 1,
	etItRef = 4,
}
