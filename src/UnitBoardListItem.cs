/*
 * Displays one unit-board post. setBoardData fills in the best badge, the name with the user's
 * level, the text, the good/bad counts and icons, and a delete button on the user's own posts. It
 * also sizes the background to fit the text. The good and bad buttons call Send_ChkUnitBoard with
 * kind 1 or 2 and a flag of 0 or 1, chosen from UnitBoardMain state. The reply updates the counts
 * in UnitBoardMain and, when setCheckBoardResult returns true, redraws through setBoardData.
 * Delete asks for confirmation before calling deleteMyWrite.
 */
using UnityEngine;

public class UnitBoardListItem : MonoBehaviour
{
    public tk2dSlicedSprite m_backSprite;
    public GameObject m_bestIcon;
    public tk2dUIItem m_deleteBtn;
    public TextMesh m_UserName;
    public TextLabel m_text;
    public tk2dUIItem m_goodBtn;
    public TextReSize m_goodText;
    public TextMesh m_goodCnt;
    public tk2dSprite m_goodIcon;
    public tk2dUIItem m_badBtn;
    public TextReSize m_badText;
    public TextMesh m_badCnt;
    public tk2dSprite m_badIcon;

    private BoardData m_pBoardData;
    private Vector3 NamePos = new Vector3(-409f, -28f, -2f);
    private bool m_bGoodOn;
    private bool m_bBadOn;
    /// <summary>
    /// The best icon takes room on the left, so names start at x = -409 with it and at -447 without
    /// it.
    /// </summary>
    private float bestOnX = -409f;
    private float bestOffX = -447f;

	private string m_translateText;

    public BoardData boardData
    {
        get
        {
            return m_pBoardData;
        }
    }

    void Start()
    {
        m_deleteBtn.OnClick += TouchDelete;
        m_goodBtn.OnClick += TouchGood;
        m_badBtn.OnClick += TouchBad;
        
        m_goodText.text = TextData.GlovalText[59];
        m_badText.text = TextData.GlovalText[60];
    }

    private void TouchDelete()
    {
        // A choice popup whose answer comes back to ReulstDeletePop; only Yes deletes the post.
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[14], new PopupResultDelegate(ReulstDeletePop)));
    }

    private void ReulstDeletePop(PopResult _res, object _param)
    {
        if (_res == PopResult.Yes)
        {
            UnitBoardMain.instance.deleteMyWrite();
        }
    }

    public void setBoardData(bool isBest, BoardData _pData)
    {
        m_pBoardData = _pData;

        m_bestIcon.SetActive(isBest);

        // The name line nests two formats: first the level goes into StatInfoText[16], then that
        // result and the nickname go into StatInfoText[0].
        m_UserName.text = TextData.FormatText(TextData.StatInfoText[0], TextData.FormatText(TextData.StatInfoText[16], _pData.UserLv), _pData.NkNm);
        NamePos.x = isBest ? bestOnX : bestOffX;
        m_UserName.transform.localPosition = NamePos;

        m_text.text = _pData.BrdTxt;
        m_goodCnt.text = _pData.NcNum.ToString();
        m_badCnt.text = _pData.BadNum.ToString();

        bool _isMyBoard = UnitBoardMain.instance.checkMyBoard( _pData );
        m_deleteBtn.gameObject.SetActive( _isMyBoard );
        m_backSprite.color = _isMyBoard ? DefineClass.MyBoardColor : Color.white;
        // The width is fixed at 950 and the height grows with the text: a text height of 40 gives
        // 80 + 40 = 120.
        m_backSprite.dimensions = new Vector2( 950, 80 + m_text.GetHeightSize() );

        bool _isOn = UnitBoardMain.instance.checkMyGoodBoard(m_pBoardData);
        // The sprite is only set when the state changes. Because m_bGoodOn starts false, a first
        // call with an off state leaves the prefab's sprite as it is.
        if (m_bGoodOn != _isOn)
        {
            m_bGoodOn = _isOn;
            // The same on/off sprite texts are shared by both icons, filled with 1 for good and 2
            // for bad.
            m_goodIcon.SetSprite(TextData.FormatText((m_bGoodOn ? TextData.HeroBoard_on : TextData.HeroBoard_off), 1));
        }

        // Bad아이콘
        _isOn = UnitBoardMain.instance.checkMyBadBoard(m_pBoardData);
        if (m_bBadOn != _isOn)
        {
            m_bBadOn = _isOn;
            m_badIcon.SetSprite(TextData.FormatText((m_bBadOn ? TextData.HeroBoard_on : TextData.HeroBoard_off), 2));
        }
    }

    private void TouchGood()
    {
        // When goodBoardInfo[1] is 0 the request goes out with flag 0. Otherwise it is only sent,
        // with flag 1, if this post's good icon is on. Any other post shows PopUpText[15] instead.
        if (UnitBoardMain.instance.goodBoardInfo[1] == 0)
        {
            NetManager.instance.Send_ChkUnitBoard(UnitBoardMain.instance.nTableID, m_pBoardData.In_Date, m_pBoardData.BrdIdx, 1, 0, new netReceiveDataDel(reciveGoodBadResult));
        }
        else
        {
            if (m_bGoodOn)
            {
                NetManager.instance.Send_ChkUnitBoard(UnitBoardMain.instance.nTableID, m_pBoardData.In_Date, m_pBoardData.BrdIdx, 1, 1, new netReceiveDataDel(reciveGoodBadResult));
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(TextData.PopUpText[15]);
            }
        }
    }

    private void reciveGoodBadResult(System.Collections.Generic.Dictionary<string, object> _pData)
    {
        // The new counts are read from the reply's NcNum and BadNum keys.
        UnitBoardMain.instance.updateGoodBad(m_pBoardData, JsonDecode.toInt(JsonKey.NcNum, _pData), JsonDecode.toInt(JsonKey.BadNum, _pData));

        bool _isSave = UnitBoardMain.instance.setCheckBoardResult(m_pBoardData, _pData);
        if (_isSave)
        {
            // The redraw asks checkBest again, so the best badge can change after a vote.
            setBoardData(UnitBoardMain.instance.checkBest(m_pBoardData), m_pBoardData);
        }
    }

    private void TouchBad()
    {
        // Mirrors TouchGood, using badBoardInfo, m_bBadOn and kind 2.
        if (UnitBoardMain.instance.badBoardInfo[1] == 0)
        {
            NetManager.instance.Send_ChkUnitBoard(UnitBoardMain.instance.nTableID, m_pBoardData.In_Date, m_pBoardData.BrdIdx, 2, 0, new netReceiveDataDel(reciveGoodBadResult));
        }
        else
        {
            if (m_bBadOn)
            {
                NetManager.instance.Send_ChkUnitBoard(UnitBoardMain.instance.nTableID, m_pBoardData.In_Date, m_pBoardData.BrdIdx, 2, 1, new netReceiveDataDel(reciveGoodBadResult));
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(TextData.PopUpText[15]);
            }
        }
    }
}
