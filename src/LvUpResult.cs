/// <summary>
/// 유물 변경에 따른 지격 상승 결과.
/// </summary>
public struct LvUpResult
{
    public float LvUpAddExp;

    /// <summary>
    /// Fields prefixed nBefor hold values from before the level change.
    /// </summary>
    public int nBeforLv;
    public int nBeforAtk;
    public int nBeforHp;
    public int nBeforSkillLv;
    public int nBeforTableID;
    public int nBeforAtkSpd;
}
