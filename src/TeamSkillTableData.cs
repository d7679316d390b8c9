/// <summary>
/// Holds one team skill row from the table: its index, the character level sum needed to unlock it,
/// and two buff slots. Each slot has an effect type, level, value, name and description, and the
/// slot arrays use index 0 for the first slot and 1 for the second.
/// </summary>
public class TeamSkillTableData {
    public TeamSkillTableData() {
        teamSkillIndex = 0;
        openLevel = 0;

        buffType = new StageEventType[2];
        buffValue = new int[2];
    }

    /// <summary>
    /// Consumes values strictly in sequence: index and openLevel first, then type, level and value
    /// for slot 0 and then slot 1, then name and info for slot 0 and then slot 1. A list shorter
    /// than twelve entries makes the list indexer throw.
    /// </summary>
    public TeamSkillTableData(System.Collections.Generic.List<object> values) {
        int nIndexSeq = 0;

        teamSkillIndex = System.Convert.ToInt32(values[nIndexSeq++]);
        openLevel = System.Convert.ToInt32(values[nIndexSeq++]);

        buffType = new StageEventType[2];
        buffLevel = new int[2];
        buffValue = new int[2];
        buffName = new string[2];
        buffInfo = new string[2];

        for (int i = 0; i < 2; ++i)    {
            buffType[i] = (StageEventType)System.Convert.ToInt32(values[nIndexSeq++]);
            buffLevel[i] = System.Convert.ToInt32(values[nIndexSeq++]);
            buffValue[i] = System.Convert.ToInt32(values[nIndexSeq++]);
            switch (buffType[i])    {
            case StageEventType.StageGold:
            case StageEventType.StageExp:
            case StageEventType.EquipUpgradeSale:
                // Gold, experience and equipment sale buff values are stored divided by 100 and
                // truncated, so a raw 1550 becomes 15.5 and then 15.
                buffValue[i] = (int)(buffValue[i]/100f);
                break;
            }
        }


        for (int i = 0; i < 2; ++i) {
            // Names and descriptions come after both slots' numeric fields, so they are read in a
            // second pass rather than inside the first loop.
            buffName[i] = System.Convert.ToString(values[nIndexSeq++]);
            buffInfo[i] = System.Convert.ToString(values[nIndexSeq++]);
        }
    }

    //     BM~캐릭터팀스킬m~플레이어가 사용하는 팀스킬 끝.Number
    public int teamSkillIndex { get; private set; }
    //     BN~캐릭터팀스킬n~팀스킬 해금에 필요한 캐릭터 레벨합.Number
    public int openLevel { get; private set; }

    //     BO~캐릭터팀스킬o~1번팀스킬 버프효과 TEXT
    //     BP~캐릭터팀스킬p~1번팀스킬 버프레벨 Number
    //     BQ~캐릭터팀스킬q~1번팀스킬 버프수치 TEXT
    //
    //     BR~캐릭터팀스킬r~2번팀스킬 버프효과 TEXT
    //     BS~캐릭터팀스킬s~2번팀스킬 버프레벨 Number
    //     BT~캐릭터팀스킬t~2번팀스킬 버프수치 TEXT
    //
    //     BU~캐릭터팀스킬u~1번팀스킬 버프이름 TEXT
    //     BV~캐릭터팀스킬v~1번팀스킬 버프설명 TEXT
    //     BW~캐릭터팀스킬w~2번팀스킬 버프이름 TEXT
    //     BX~캐릭터팀스킬x~2번팀스킬 버프설명 TEXT
    public StageEventType[] buffType { get; private set; }
    public int[] buffLevel { get; private set; }
    public int[] buffValue { get; private set; }
    public string[] buffName { get; private set; }
    public string[] buffInfo { get; private set; }

    public string teamSkillName { get; private set; }
    public string teamSkillInfo { get; private set; }
}
