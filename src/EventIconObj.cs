/*
 * Turns server event-condition records into short banner strings for an event icon. A single
 * record replaces the label text. A list builds a header line plus one line per record, switches
 * the label to top-left layout, stops the MoveScale animation and sizes the background to fit the
 * text. get_EventString picks a format template by condition index and fills in labels and the
 * condition value.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventIconObj : MonoBehaviour {

    public Transform SubTrans;
    public MoveScale moveScale;
    public tk2dSlicedSprite BackImg;
    public TextMesh text;
    /// <summary>
    /// Templates addressed by position from get_EventString and the list header, so their order
    /// matters; entries 4 and 6 share the same pattern.
    /// </summary>
    static string[] EventText = new string[] {
            "★EVENT {0}!★", "\n{0}", "{0} {1}%", "SALE {0}%", "{0} x{1}", "[{0}] {1} x{2}", "{0} x{1}", "[{0}] EVENT",
        };
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetEvent(SysOpConEvtData _evt)
    {
        text.text = get_EventString(_evt);
    }

    public void SetEvent(List<SysOpConEvtData> _evtLst)
    {
        // An empty list leaves the icon unchanged.
        if (_evtLst.Count > 0)
        {
            string EventString = string.Format(EventText[0], TextData.EventUIText[0]);

            for(int i =0 ; i < _evtLst.Count ; i++)
            {
                // Each template 1 entry starts with a newline, so every record sits on its own
                // line under the header.
                EventString += string.Format(EventText[1], get_EventString(_evtLst[i]));
            }

            text.anchor = TextAnchor.UpperLeft;
            text.alignment = TextAlignment.Left;

            moveScale.enabled = false;

            text.text = EventString;
            BackImg.gameObject.SetActive(true);

            // Measured after the new text is assigned so the bounds cover it, with 25 units of
            // padding added on each axis.
            BackImg.dimensions = new Vector2(text.renderer.bounds.size.x + 25f, text.renderer.bounds.size.y+25f);
        }
    }

    string get_EventString(SysOpConEvtData _evt)
    {
        string str = string.Empty;

        switch ((Con_Nomal_Idx)_evt.conIdx)
        {
            case Con_Nomal_Idx.TIMETOWER_ALLOPEN:
            case Con_Nomal_Idx.NET_ALLOPEN:
            case Con_Nomal_Idx.EQPDGN_ALLOPEN:
            case Con_Nomal_Idx.WKDGN_ALLOPEN:
                str = "OPEN EVENT";
            break;

            // The integer division below truncates; for example, a stored 1050 shows as 10.
            case Con_Nomal_Idx.ELITE_RDCHO:
                //엘리트 확률은 100 을 곱해서 저장되기때문에 다시 나눠줘서 보여준다.
                //1000 -> 10%
                str = string.Format(EventText[2], TextData.StageUIText[21], _evt.conVal / 100);
                break;

            case Con_Nomal_Idx.SP_SALE_GBL:
            case Con_Nomal_Idx.SP_SALE_BLKCO:
            case Con_Nomal_Idx.SP_SALE_REDCO:
            case Con_Nomal_Idx.SP_SALE_SOSTN:
            case Con_Nomal_Idx.SP_SALE_ACTPW:
            case Con_Nomal_Idx.ACM_DRAWITEM_SALE:
                str = string.Format(EventText[3], _evt.conVal);
                break;

            case Con_Nomal_Idx.GENERAL_DGN_REWARD:
            case Con_Nomal_Idx.ELITE_DGN_REWARD:
            case Con_Nomal_Idx.GUILDOCPT_DGN_REWARD:
            case Con_Nomal_Idx.EQUIP_DGN_REWARD:
            case Con_Nomal_Idx.WEEK_DGN_REWARD:
            case Con_Nomal_Idx.TIMETOWER_DGN_REWARD:
            case Con_Nomal_Idx.NETWORK_DGN_REWARD:
            case Con_Nomal_Idx.FRECMY_REWARD:
            case Con_Nomal_Idx.ELBA_REWARD:
            case Con_Nomal_Idx.WRD_REWARD:
            case Con_Nomal_Idx.RANK_REWARD:
            case Con_Nomal_Idx.RK15_REWARD:
            case Con_Nomal_Idx.SPP_GBL:
            case Con_Nomal_Idx.SPP_BLKCO:
            case Con_Nomal_Idx.SPP_REDCO:
            case Con_Nomal_Idx.SPP_SOSTN:
            case Con_Nomal_Idx.SPP_ACTPW:
                str = string.Format(EventText[4], TextData.GlovalText[19], _evt.conVal);
                break;

            case Con_Nomal_Idx.PLUNDER_REWARD:
                // Uses a guild text template with its colons replaced by x.
                str = string.Format(TextData.GuildUIText[65].Replace(':', 'x'), _evt.conVal);
                break;

            case Con_Nomal_Idx.ALBA_REWARD_GOLD:
            case Con_Nomal_Idx.ALBA_REWARD_REF:
            case Con_Nomal_Idx.ALBA_REWARD_EXP:
                // The town label index is offset from the condition index, so consecutive
                // condition indices pick consecutive town labels; for example, a conIdx of 2 reads
                // TownText[19].
                str = string.Format(EventText[5], TextData.TownText[19 + (_evt.conIdx-2)], TextData.GlovalText[19], _evt.conVal);
                break;

            case Con_Nomal_Idx.FRECMY_FREERST:
            case Con_Nomal_Idx.TIMETOWER_ENTERCNT:
            case Con_Nomal_Idx.EQPDGN_ENTERCNT:
            case Con_Nomal_Idx.WKDGN_ENTERCNT:
            case Con_Nomal_Idx.RANK_ENTERCNT:
                str = string.Format(EventText[6], TextData.GuildUIText[118], _evt.conVal);
                break;

            case Con_Nomal_Idx.FRECMY_GRD:
                // A company value with no text entry gives the template with an empty name instead
                // of throwing.
                str = string.Format(EventText[7],TextData.FreeCompanyText.ContainsKey(_evt.conVal)? TextData.FreeCompanyText[_evt.conVal] : string.Empty);
                break;

            default:
                // Any condition not listed above shows a generic label with its value.
                str = string.Format(EventText[6], TextData.UIInfoText[74], _evt.conVal);
                break;
        }

        return str;
    }
}
