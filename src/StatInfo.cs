/// <summary>
/// Indexes into TextData.StatInfoText used by the equipment window.
/// </summary>
public enum StatInfo
{
	UPPER = 0,
	NORMAL_VALUE = 0,
	PLUS_VALUE = 1,
	UPPER_VALUE = 4,
	EVOLUTION = 8,
	COMBINE_NUM = 11,
}
