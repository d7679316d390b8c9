/*
 * Builds one colosseum battle history entry from a decoded JSON dictionary: result, points added,
 * opponent id and nickname, battle time and, if present, the opponent's server index.
 */
using System;
using System.Collections.Generic;
public class ColosseumBattleHistoryData
{
    public bool isWin;
    public int addPoint;
    public int ptnID;
    public string ptnNickName;
    public DateTime battleTime;    
                       
    public ColosseumBattleHistoryData(Dictionary<string, object> _data)
    {
        // Any non-zero WinLose value counts as a win.
        isWin = JsonDecode.toInt("WinLose", _data) == 0 ? false : true;
        addPoint = JsonDecode.toInt(JsonKey.AddBldP, _data);
        ptnID = JsonDecode.toInt(JsonKey.PtnID, _data);
        ptnNickName = JsonDecode.toString(JsonKey.PtnNkNm, _data);
        battleTime = TimeManager.instance.ParseExact(JsonDecode.toString("mTime", _data));
        // The server index is read only when its key exists; otherwise it stays 0.
        if(_data.ContainsKey(JsonKey.PtnSerIdx) == true)
            ptnServerIdx = JsonDecode.toInt(JsonKey.PtnSerIdx, _data);
    }

    public int ptnServerIdx { get; private set; }
}
