using UnityEngine;

#if false // one copy is built: DotHealComponent.cs
/// <summary>
/// Signatures shared by several UI and battle systems; changing one changes every handler bound to
/// it.
/// </summary>
public delegate void OnDotUpdateEvent(DamageData _pData);
#endif

public delegate void OnSkillEventDel(UnitSkillCmdData cmd, int _nSkIdx, EventLimitType _eventLimitType);

#if false // one copy is built: Unit_IconObj.cs
public delegate void PartyIcon_ClickDel();
#endif

public delegate void PaymentClickDel(CashStoreData _pData);

public delegate void PostListItemDel();

/// <summary>
/// The bool tells the handler whether the mail item is to be removed.
/// </summary>
public delegate void PostReadDel(PostListItem_Obj _item, bool _delete);
