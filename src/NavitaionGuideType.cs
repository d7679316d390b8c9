/*
 * Names seven guide kinds, valued zero to six in declared order.
 */
using UnityEngine;



public enum NavitaionGuideType
{
    UnitEvolution,
    UnitUpgrade,
    EquipUpgrade,
    UnitLvUp,
    UnitSkillLvUp,
    GetMissionReward,
    HaveTapSkPoint,
}
