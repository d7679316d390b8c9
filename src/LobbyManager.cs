/*
 * Holds the set of lobby units received from the network, keyed by uid. Recv_Data reconciles that
 * set with each packet: every current key is first staged for removal, each uid in the packet is
 * kept or added and has its data read, and the uids left staged are then dropped. UnitIdx
 * separately picks which of the player's own units to show.
 */
using System.Collections.Generic;

//User를 보여주기 위한 Manager
public class LobbyManager
{
    /// <summary>
    /// Set by Init and Recv_Data to signal that the lobby set may have changed. Nothing here clears
    /// it.
    /// </summary>
    public bool ChangeFlag = false;

    public static LobbyManager m_instance = null;
    public static LobbyManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new LobbyManager();
            }

            return m_instance;
        }
    }

    public Dictionary<long, LobbyUnitData> lobbyUnitLst = new Dictionary<long, LobbyUnitData>();
    /// <summary>
    /// Working set for Recv_Data: uids present before a packet but absent from it.
    /// </summary>
    public Dictionary<long, LobbyUnitData> RemoveLst = new Dictionary<long, LobbyUnitData>();

    private int m_nUnitIdx = 0;

    public int UnitIdx
    {
        get
        {
            // The representative unit wins when its index is from 1 to 127, it is owned, and its
            // evolutionNum is above 0.
            if (UserMain.instance.RepMonIdx > 0 && UserMain.instance.RepMonIdx < 128 &&
                UserMain.instance.get_UnitDataDic.ContainsKey(UserMain.instance.RepMonIdx) &&
                UserMain.instance.get_UnitData(UserMain.instance.RepMonIdx).evolutionNum > 0)
                return UserMain.instance.RepMonIdx;

            // Only while nothing is cached and bit 17 of m_TtlFlg is set is the highest-power
            // owned unit picked and cached. If every unit has power 0, the value stays 0 and is
            // recomputed next time.
            if (m_nUnitIdx == 0 && (UserMain.instance.m_TtlFlg & (1 << 17)) != 0)
            {
                var e = UserMain.instance.get_UnitDataDic.GetEnumerator();
                int nMaxPower = 0;
                while (e.MoveNext())
                {
                    if (nMaxPower < e.Current.Value.power)
                    {
                        nMaxPower = e.Current.Value.power;
                        m_nUnitIdx = e.Current.Key;
                    }
                }
            }

            return m_nUnitIdx;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        lobbyUnitLst.Clear();
        RemoveLst.Clear();
        ChangeFlag = true;
    }

    /// <summary>
    /// 정보 받기
    /// </summary>
    /// <param name="_net"></param>
    public void Recv_Data(NETPACKET _net)
    {
        ChangeFlag = true;

        //지우기
        var e = lobbyUnitLst.GetEnumerator();
        while (e.MoveNext())
        {
            RemoveLst[e.Current.Key] = e.Current.Value;
        }

        // The count is a single byte, so one packet lists at most 255 units.
        byte cnt = _net.Getbyte();
        for (int i = 0; i < cnt; i++)
        {
            long uid = _net.Getint();

            if (!lobbyUnitLst.ContainsKey(uid))
            {
                lobbyUnitLst.Add(uid, new LobbyUnitData(uid));
            }
            // A uid seen in the packet is unstaged, so it survives the sweep below.
            if(RemoveLst.ContainsKey(uid))
                RemoveLst.Remove(uid);

            LobbyUnitData newdata = lobbyUnitLst[uid];

            // OutPutData reads this unit's fields from the packet, so it must run in packet order
            // before the next uid is read.
            newdata.OutPutData(_net);
        }

        // Any uid still staged was missing from this packet and is dropped from the lobby.
        e = RemoveLst.GetEnumerator();
        while (e.MoveNext())
        {
            long uid = e.Current.Key;

            if (lobbyUnitLst.ContainsKey(uid))
                lobbyUnitLst.Remove(uid);
        }
    }
}
