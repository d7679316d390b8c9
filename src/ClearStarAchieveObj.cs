/*
 * Shows one star-count achievement reward with an item icon, an outline and a claim button. On
 * setup it creates the item icon, then reads the user's AchieveData for this type and world to
 * choose one of three button looks: not reached, claimable or already claimed. A click only
 * forwards the table row to the delegate. Refresh re-reads the data; with animation on, a newly
 * claimed mark scales in and plays an effect.
 */
using UnityEngine;

public class ClearStarAchieveObj : MonoBehaviour
{
    public TextMesh m_AchieveStarNumText;
    public tk2dUIItem m_GetBtn;
    public tk2dSlicedSprite m_GetBtnImg;
    public tk2dSprite m_GetBtnTextImg;
    public Transform m_GetItemTr;
    public tk2dSprite m_OutLine;
    public GameObject m_ComImg;

    Item_IconObj m_ItemIconObj;
    AchieveTableData m_AchieveTable;
    AchieveBtnClickDel m_Del;

    public AchieveTableData achieveTable
    {
        get { return m_AchieveTable; }
    }

    void Start()
    {
        m_GetBtn.OnClick += GetBtnUI;
    }
	
    public void set_ClearStarAchieveObj(AchieveTableData _achieveTable, AchieveBtnClickDel _del)
    {
        m_AchieveTable = _achieveTable;
        m_Del = _del;

        //수령 조건 텍스트
        m_AchieveStarNumText.text = achieveTable.achieveCnt.ToString();

        //아이템 아이콘 설정
        m_ItemIconObj = UIManager.instance.MakeItemIconObj(m_GetItemTr, Vector3.zero);
        m_ItemIconObj.transform.localScale = Vector3.one;
        m_ItemIconObj.set_IconData(achieveTable.moneyType, achieveTable.itemID);
        m_ItemIconObj.set_HaveNum(achieveTable.itemCount);

        //테두리 설정
        int outNum = _achieveTable.smallNum + 1;//테이블이 0~2여서
        m_OutLine.SetSprite(TextData.getSpriteName(TextData.Item, outNum));

        //테이블 값을 보고 수령가능/완료/대기 표시
        reset_BtnObj(false);
    }

    private void reset_BtnObj(bool bAni)
    {
        // 데이터에 있는거하고 값을 비교해서 
        AchieveData achieveData = UserMain.instance.get_AchieveData(achieveTable.achieveType, achieveTable.worldNum);
        // No data, or a count below this row's target, means not reached. Otherwise bit smallNum
        // of rwdIndex marks the claim. Example with smallNum 2: rwdIndex 5 (binary 101) has bit 4
        // set, so it is claimed, while rwdIndex 3 gives 0, so it is claimable.
        if (achieveData == null)
        {
            set_BtnNotYet();
        }
        else if (achieveData.achieveCnt < achieveTable.achieveCnt)
        {
            set_BtnNotYet();
        }
        else if (((1 << achieveTable.smallNum) & achieveData.rwdIndex) == 0)
        {
            set_BtnCom();
        }
        else
        {
            set_BtnRwdCom(bAni);
        }
    }

    void GetBtnUI()
    {
        if (m_Del != null)
        {
            m_Del(achieveTable);
        }
    }

    public void Refresh(bool bAni)
    {
        reset_BtnObj(bAni);
    }

    private void set_BtnNotYet()
    {
        m_GetBtn.enabled = false;
        m_GetBtnImg.SetSprite(TextData.CommonButton_Disable);
        m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, 25));
        m_ComImg.SetActive(false);
    }

    private void set_BtnCom()
    {
        // This is the only state that enables the button.
        m_GetBtn.enabled = true;
        m_GetBtnImg.SetSprite(TextData.CommonButton_02_off);
        m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, 24));
        m_ComImg.SetActive(false);
    }

    private void set_BtnRwdCom(bool _bAni)
    {
        m_GetBtn.enabled = false;
        m_GetBtnImg.SetSprite(TextData.CommonButton_02_off);
        m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, 24));
        m_ComImg.SetActive(true);
        if (_bAni)
        {
            // The mark starts at zero scale and springs to full size over 0.3 seconds, with a
            // one-shot effect placed slightly in front.
            m_ComImg.transform.localScale = Vector3.zero;
            TransAni.Scale(m_ComImg).set(Vector3.one, 0.3f, new EasingFunction(TransType.spring), 0f);
            EffectManager.instance.addUIOneShotEffect("mix_00", this.transform, new Vector3(0, 0, -10));
        }
    }

    public void Release()
    {
        // The icon exists only after set_ClearStarAchieveObj has run.
        if (m_ItemIconObj != null)
        {
            m_ItemIconObj.Release();
        }
    }
}
