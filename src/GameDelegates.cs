/// <summary>
/// Callbacks shared by screens and lists; the signatures follow their call sites.
/// </summary>
public delegate void voidDel();

public delegate void Delegate_Void();

/// <summary>
/// A buff icon to add or remove for the buff kind.
/// </summary>
public delegate void buffIconDel(BuffSkillType _buffSkillType);

public delegate void TapSkillIconDel(TapSkillIconUI _icon);

public delegate void TapSpSkillIconDel(TapSpSkillTableData _data);

/// <summary>
/// The server index of the picked server list row.
/// </summary>
public delegate void selectServerListDel(int _serverIndex);

/// <summary>
/// Called once when the file resources are loaded (the argument is unused, null).
/// </summary>
public delegate void loadCompleteDel(object _data);

public delegate void listItemClickDel(MissionListItem _item);

public delegate void WhisperDel(int _userID, string _name);

public delegate void TradeTranscendStoneRecieveDel(int _tableID, MoneyType _type, int _haveCount);

/// <summary>
/// A town room's make button with the chosen making time.
/// </summary>
public delegate void TownRoomMakeDel(TownRoomObj _room, int _makeTime);

public delegate void TownAttackListDel(TownAttackData _data);

public delegate void SubLeaderSetDel(GuildSubLeaderSetListItem _item);

public delegate void TeamSkillClickDel(TeamSkillIcon _icon);

public delegate void StageEventDel(int _stageIndex, DungeonType _dungeonType);

/// <summary>
/// A tutorial event handler: the event index and the tutorial step that raised it.
/// </summary>
public delegate void voidDelTutoData(int _index, TutoData _data);
