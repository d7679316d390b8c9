/// <summary>
/// Named sprites of the common icon sheet (TextData.CommonIcon "CommonIcon_{0}").
/// </summary>
public enum ComUI
{
	TribeDmg_Add = 90,
	TribeDmg_Min = 91,
}
