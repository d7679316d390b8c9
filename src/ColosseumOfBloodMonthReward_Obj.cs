/*
 * Fills one monthly or weekly reward tier row. It writes a rank label, shows the matching
 * alternating background and fills up to four reward slots. A range of ranks becomes range text. A
 * single monthly rank of 1 to 3 gets a medal icon. A single weekly rank is a 1-based floor index
 * into the local ColosseumOfBloodRankFloor JSON, whose first FloorName line is shown. Alchemy
 * rewards are drawn by set_alchemysIcon, which reads the alchemyId, alchemyCount and
 * alchemySpriteIndex fields set just before the call, and the grid is repositioned afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ColosseumOfBloodMonthReward_Obj : MonoBehaviour
{
	public tk2dSprite m_RankingIcon;
	public TextMesh m_RankingText;
    public CustomGrid AlchemyGrid;
	public TextMesh[] m_ItemCount;
	public tk2dSprite[] m_ItemIconType;
    public tk2dSlicedSprite m_MonthBackLite;
    public tk2dSlicedSprite m_WeekBackLite;
    [Header("[Alchemy Item]")]
    public GameObject AlchemyInfoObj;
    public List<tk2dSlicedSprite> m_BorderList = new List<tk2dSlicedSprite>();
    public List<tk2dSlicedSprite> m_BorderBackList = new List<tk2dSlicedSprite>();
    public List<tk2dSprite> ImgOptionIcons = new List<tk2dSprite>();
    public List<TextReSize> TxtOptionValue = new List<TextReSize>();

    int alchemyId;
    long alchemyCount;
    int alchemySpriteIndex;

    public void set_Data(int _startRank, int _endRank, List<GetItemData> _rewardItemData, int _nliteType, bool _isMonthReward = true)
    {
        if (_startRank != _endRank)
        {
            m_RankingIcon.gameObject.SetActive(false);
            string startNum = _startRank.ToString();
            string endNum = _endRank.ToString();
            // Rank values of 1000 or more are formatted through StatInfoText[3] with 1000
            // subtracted, so 1010 becomes 10.
            if (_startRank >= 1000)
                startNum = TextData.FormatText(TextData.StatInfoText[3], _startRank - 1000);
            if (_endRank >= 1000)
                endNum = TextData.FormatText(TextData.StatInfoText[3], _endRank - 1000);
            // An end rank of -1 is open-ended and shows only the start through StatInfoText[48].
            if (_endRank == -1)
                m_RankingText.text = TextData.FormatText(TextData.StatInfoText[48], startNum);
            else
                m_RankingText.text = TextData.FormatText(TextData.StatInfoText[18], startNum, endNum);
        }
        else
        {
            if (_isMonthReward)
            {
                int _rank = _startRank;
                // Ranks 1 to 3 use CommonIcon sprites 43 to 45. A rank of 0 or above 3 shows as
                // text.
                if (_rank > 0 && _rank <= 3)
                {
                    m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + _rank));
                    m_RankingText.gameObject.SetActive(false);
                }
                else
                {
                    m_RankingIcon.gameObject.SetActive(false);
                    m_RankingText.text = _rank.ToString();
                }
            }
            else
            {
                m_RankingIcon.gameObject.SetActive(false);
                m_ItemCount[3].gameObject.SetActive(false);

                List<object> levelData = (List<object>)MiniJSON.Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));
                // _startRank is used as a 1-based index into the floor list.
                Dictionary<string, object> content = (Dictionary<string, object>)levelData[_startRank - 1];
                string floorName = JsonDecode.toString(JsonKey.FloorName, content);
                // Only the text before the first newline of the floor name is shown.
                m_RankingText.text = floorName.Split(new char[] { '\n' })[0];
            }
        }

        // Only the background for the current reward type can appear, and only when _nliteType is
        // even.
        var lite = m_MonthBackLite;
        if (!_isMonthReward)
        {
            m_MonthBackLite.gameObject.SetActive(false);
            lite = m_WeekBackLite;
        }
        else
            m_WeekBackLite.gameObject.SetActive(false);
        lite.gameObject.SetActive(_nliteType % 2 == 0);

        // 알케미 아이템
        AlchemyInfoObj.SetActive(false);
        // All alchemy borders start hidden so a reused row shows none left over.
        for (int i = 0; i < m_BorderList.Count; i++)
        {
            m_BorderList[i].gameObject.SetActive(false);
            m_BorderBackList[i].gameObject.SetActive(false);
        }
        bool isSeted = false;

        int itemMaxCount = (_rewardItemData.Count > 4) ? 4 : _rewardItemData.Count;
        // There are always four slots; slots past the data count, or holding MoneyType.None, hide
        // their count text.
        for (int i = 0; i < 4; i++)
        {
            if (i >= _rewardItemData.Count)
            {
                m_ItemCount[i].gameObject.SetActive(false);
                continue;
            }

            if (_rewardItemData[i].itemIconType != MoneyType.None)
            {
                if (_rewardItemData[i].itemIconType == MoneyType.Alchemy)
                {
                    alchemyId = _rewardItemData[i].itemID;
                    alchemyCount = _rewardItemData[i].itemCount;
                    alchemySpriteIndex = i;

                    // An alchemy item in the last slot of a four-item list uses border set 1;
                    // every other alchemy slot uses set 0.
                    if (_rewardItemData.Count == 4 && i + 1 == _rewardItemData.Count)
                        set_alchemysIcon(true);
                    else
                        set_alchemysIcon(false);
                    // This is set even when set_alchemysIcon returns early for grade 0.
                    isSeted = true;
                }
                else
                {
                    UIManager.set_UserPointIconType(m_ItemIconType[i], _rewardItemData[i].itemIconType, _rewardItemData[i].itemID);
                }
                m_ItemCount[i].text = _rewardItemData[i].itemCount.ToString();
            }
            else
            {
                m_ItemCount[i].gameObject.SetActive(false);
            }
        }

        if (isSeted)
            AlchemyGrid.Reposition();
    }

    void set_alchemysIcon(bool _isSecond)
    {
        AlchemyData tAlchemy = new AlchemyData(alchemyId, alchemyCount);

        int borderIndex = 0;
        if (_isSecond)
            borderIndex = 1;

        int grade = (int)tAlchemy.Grade;

        // Grade 0 shows nothing, so AlchemyInfoObj and the borders stay hidden and the normal item
        // icon stays visible.
        if (grade == 0)
            return;

        AlchemyInfoObj.SetActive(true);
        m_BorderList[borderIndex].gameObject.SetActive(true);
        m_BorderBackList[borderIndex].gameObject.SetActive(true);
        m_BorderList[borderIndex].SetSprite(TextData.getSpriteName(TextData.AlchemyBorder, grade));
        m_BorderBackList[borderIndex].SetSprite(TextData.getSpriteName(TextData.ItemBack, grade));
        m_ItemIconType[alchemySpriteIndex].gameObject.SetActive(false);

        // Each border set owns two option slots: set 0 uses slots 0 and 1, and set 1 uses slots 2
        // and 3.
        int indexCorrection = borderIndex * 2;
        for (int i = 0; i < tAlchemy.OptionList.Count; i++)
        {
            if (tAlchemy.OptionList[i].Option == AlchemyOption.NONE)
            {
                // An empty option shows the first OriUserPointSpriteName sprite at half scale.
                ImgOptionIcons[i + indexCorrection].SetSprite(TextData.OriUserPointSpriteName[0]);
                ImgOptionIcons[i + indexCorrection].transform.localScale = Vector3.one * 0.5f;
            }                
            else
                ImgOptionIcons[i + indexCorrection].SetSprite(TextData.getSpriteName(TextData.AlchemyOptionIcon, (int)tAlchemy.OptionList[i].Option));

            // A zero value shows the placeholder text and skips the table lookup.
            if (tAlchemy.OptionList[i].Value == 0)
            {
                TxtOptionValue[i + indexCorrection].text = TextData.AlchemyNotDataValue;
                continue;
            }
                

            AlchemyOptionValueTableData tData = TableDataManager.instance.GetAlchemyOptionValueTableData(tAlchemy.OptionList[i].Option, tAlchemy.Grade);
            // The threshold sits 80 percent of the way from min to max, using integer math.
            // Example: min 10 and max 60 gives 50 * 80 / 100 + 10 = 50, so values of 50 or more
            // use StatInfoText[52] and lower values use StatInfoText[53].
            int goodRate = (tData.OptionMaxValue - tData.OptionMinValue) * 80 / 100 + tData.OptionMinValue;
            if (tAlchemy.OptionList[i].Value >= goodRate)
                TxtOptionValue[i + indexCorrection].text = string.Format(TextData.StatInfoText[52], tAlchemy.OptionList[i].Value);
            else
                TxtOptionValue[i + indexCorrection].text = string.Format(TextData.StatInfoText[53], tAlchemy.OptionList[i].Value);
        }
    }
}
