/// <summary>
/// Ids shared with the tutorial table.
/// </summary>
public static class Define
{
	/// <summary>
	/// Tutorial button ids of the equipment window (ids no other screen registers).
	/// </summary>
	public enum TUTO_BTN
	{
		EQUIP_CHANGE_SUB_WINDOW = 66,
		EQUIP_COMBINE = 67,
		FORGE = 68,
	}
}

/// <summary>
/// Constants of the unit components.
/// </summary>
public static class ComponentConst
{
	public static class USER_OWNER_TYPE
	{
		/// <summary>
		/// A unit of the player's own party (not a summon or a copy).
		/// </summary>
		public const UNIT_OWNER MINE = UNIT_OWNER.Player;
	}
}
