/// <summary>
/// The player's star achievement progress of one world. The achievement index packs
/// achieveType * 1000 + worldNum; rwdIndex holds one bit per claimed reward (AchieveTableData.smallNum).
/// </summary>
public class AchieveData
{
	public int achieveIndex;
	public int rwdIndex;
	public int achieveCnt;

	public AchieveData( int _achieveIndex, int _rwdIndex, int _achieveCnt )
	{
		achieveIndex = _achieveIndex;
		rwdIndex = _rwdIndex;
		achieveCnt = _achieveCnt;
	}

	public AchieveType achieveType { get { return (AchieveType)( achieveIndex / 1000 ); } }
	public int worldNum { get { return achieveIndex % 1000; } }
}
