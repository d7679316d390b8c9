/*
 * Builds one captured-world record from four list items read in order: world index, guild index,
 * clear count and guild name. The world index is split into a dungeon type and a world number, and
 * that world number fetches the guild buff table entry from TableDataManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CaptureGuildData
{
    private int m_nCaptureWorldNum;
    public int     captureWorldNum   { get {return m_nCaptureWorldNum;} }
   
    private string m_sCaptureGuildName;
    public string  captureGuildName  { get {return m_sCaptureGuildName;} }
   
    private int m_nCaptureGuildIndex;
    public int     captureGuildIndex  { get {return m_nCaptureGuildIndex;} }

    private GuildBuffTableData m_BuffTable;
    public GuildBuffTableData buffTable { get { return m_BuffTable; } }

    private int m_nWorldIndex;
    private int m_nClearCount;

    private DungeonType m_DungeonType;

    public CaptureGuildData(List<object> _data)
    {
        int tmpCtn = 0;

        m_nWorldIndex = Convert.ToInt32(_data[tmpCtn++]);
        m_nCaptureGuildIndex = Convert.ToInt32(_data[tmpCtn++]);
        m_nClearCount = Convert.ToInt32(_data[tmpCtn++]);
        m_sCaptureGuildName = Convert.ToString(_data[tmpCtn++]);

        // The bits above the lowest 12 give the dungeon type, and removing them and shifting by 6
        // leaves the world number. For example, 8320 gives type 2 (8192), a remainder of 128, and
        // 128 >> 6 = 2.
        m_DungeonType    = (DungeonType)(m_nWorldIndex >> 12);                //dungeon type
        m_nCaptureWorldNum = (m_nWorldIndex - ((int)m_DungeonType << 12)) >> 6; //world num


        m_BuffTable = TableDataManager.instance.get_GuildBuffTable(captureWorldNum);
  

    }
}
