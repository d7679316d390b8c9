/*
 * Shows the auto-retry banner: a title, a "current of maximum" retry count and a button that asks
 * UIManager to stop auto-retry after a yes/no confirmation. The maximum depends on nowDungeonType,
 * which set_AutoRetryCount reads each time the object is enabled, so the dungeon type must be
 * assigned before enabling. Start sizes the background and places the two wings around the
 * measured title width.
 */
using UnityEngine;

public class AutoRetryUI : MonoBehaviour {
    
    #region UI
    public tk2dUIItem	m_AutoBtn;
    public TextMesh 	m_AutoRetryTitleText;
    public TextMesh 	m_AutoRetryCountText;
    public tk2dSlicedSprite m_BackImg;
    public GameObject   m_LeftWing;
    public GameObject   m_RightWing;
    #endregion

    Vector3 m_vWingLocalPos;
    bool    m_bMakeChoicePop;
    /// <summary>
    /// Fallback maximum. Unity runs OnEnable before Start, so set_AutoRetryCount has already
    /// replaced this value when Start formats the count text.
    /// </summary>
    int maxRetryCount = 20;

    public DungeonType nowDungeonType {
        get;
        set;
    }

    void Start() {
        m_AutoBtn.OnClick += AutoBtnUI;

        m_AutoRetryTitleText.text = TextData.StageUIText[62];
        m_AutoRetryCountText.text = string.Format(TextData.StatInfoText[35], GameData.nAutoRetryCount, maxRetryCount);

        float fWid = m_AutoRetryTitleText.renderer.bounds.size.x;
        // The background is 150 wider than the title, so a 200-wide title gives a 350-wide
        // background.
        m_BackImg.dimensions = new Vector2(fWid + 150f, 77.4f);

        m_vWingLocalPos = m_LeftWing.transform.localPosition;
        // Each wing sits 30 units outside a title edge, so a 200-wide title puts them at x = -130
        // and x = 130.
        m_vWingLocalPos.x = -fWid / 2 - 30f;
        m_LeftWing.transform.localPosition = m_vWingLocalPos;
        m_vWingLocalPos.x = fWid / 2 + 30f;
        m_RightWing.transform.localPosition = m_vWingLocalPos;
    }

    void OnEnable() {
        set_AutoRetryCount();
    }

    public void AutoBtnUI() {
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[63], AutoEndResult));
    }

    void AutoEndResult(PopResult _res, object _o) {
        if (_res == PopResult.Yes) {
            UIManager.instance.stop_AutoRetry();
        }
    }

    public void set_AutoRetryCount() {
        switch (nowDungeonType) {
            case DungeonType.Elba: maxRetryCount = 30; break;
            case DungeonType.Elite: maxRetryCount = DefineClass.MAX_ELITENUM; break;
            case DungeonType.CaptureDungeon: maxRetryCount = DefineClass.MAX_CAPTURECNT; break;	// 포획
            case DungeonType.TribeDungeon: maxRetryCount = DefineClass.MAX_TRIBEENTERNUM; break;	// 부족전.
            default: maxRetryCount = 20; break;
        }

        m_AutoRetryCountText.text = string.Format(TextData.StatInfoText[35], GameData.nAutoRetryCount, maxRetryCount);
    }
}
