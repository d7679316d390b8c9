
/// <summary>
/// Plain value structs for card, monster, skill and wandering records; only SMonCost has a
/// constructor, which sets the monster serial, so the others start with default field values.
/// </summary>
public struct CARDINFO
{
    public int iKindID;
    public int iNum;
    public int iAdv;
    public int iStarNum;
}

public struct SMonCost
{
    public ulong lMonSerial;
    public SMonCost(ulong _serial)
    {
        lMonSerial = _serial;
    }
}

public struct SKILLINFO
{
    public ulong iKindID;
}

public struct WANDERING
{
    public int iSerialNum;
    public int iVer;
}

public struct SMonForPower
{
    public int iTableID;
    public int iSkillLv;

    public IpIt_Mon hair;
    public ulong equipment;
    public ulong equipment_grade;

    public ulong talisman;
    public ulong talisman_amplify;

    public ulong telescope;
    public ulong telescope_amplify;
}
