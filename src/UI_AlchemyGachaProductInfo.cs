/*
 * Shows a panel with two tabs, one listing alchemy option ranges and one listing draw
 * probabilities. Both are built from table data when SetData is called once after the panel is
 * instantiated. The tab buttons flip isEffectInfo, SetViewGrid then shows the matching content and
 * highlights the matching tab, and the exit button destroys the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_AlchemyGachaProductInfo : MonoBehaviour
{
    [Header("[Text]")]
    public TextLabel TxtTitle;
    public List<TextLabel> TxtSubTitles = new List<TextLabel>();
	public List<TextLabel> TxtProbabilitySubTitles = new List<TextLabel>();

    [Header("[Btns]")]
    public tk2dUIItem BtnExit;

    public tk2dUIItem BtnEffect;
    public tk2dSlicedSprite ImgBtnTabEffectBg;
    public TextLabel BtnTxtEffect;

	public tk2dUIItem BtnProbability;
	public tk2dSlicedSprite ImgBtnTabProbabilityBg;
	public TextLabel BtnTxtProbability;

    [Header("[Scroll]")]
    public tk2dUIScrollableArea AcmScrollObj;
    public CustomGrid AcmGrid;

	[Header("[Probability Scroll]")]
	public tk2dUIScrollableArea ProbabilityScrollObj;
	public CustomGrid ProbabilityGrid;


	public GameObject TabEffectObj;
	public GameObject TabProbabilityObj;

    /// <summary>
    /// True while the option-range tab is shown; SetData always starts on that tab.
    /// </summary>
    private bool isEffectInfo = true;

    public void SetData()
    {
		TabEffectObj.SetActive(true);
		TabProbabilityObj.SetActive(true);

		isEffectInfo = true;

        TxtTitle.text = TextData.AlchemyUIText[40];

        // Subtitles take consecutive entries from AlchemyUIText starting at 36, one per label.
        for (int i = 0; i < TxtSubTitles.Count; i++)
        {
            TxtSubTitles[i].text = TextData.AlchemyUIText[36 + i];
        }

		TxtProbabilitySubTitles[0].text = TextData.AlchemyUIText[37];
		TxtProbabilitySubTitles[1].text = TextData.UserPointText[79];
		TxtProbabilitySubTitles[2].text = TextData.UserPointText[1];

        BtnTxtEffect.text = TextData.ChallengeTowerUIText[19];
		BtnTxtProbability.text = TextData.ChallengeTowerUIText[20];

        // Handlers are subscribed here, so SetData should run once per panel instance.
        BtnEffect.OnClick += OnClick_Effect;
		BtnProbability.OnClick += OnClick_Probability;
        BtnExit.OnClick += OnClick_Exit;

        List<List<AlchemyOption>> infoList = TableDataManager.instance.GetAcmMinMaxGroup();

        for (int i = 0; i < infoList.Count; i++)
        {
            MakeItem(true, infoList[i]);
        }

        AcmScrollObj.Value = 0.0f;
        // Content length is one grid cell per group plus a fixed 9 units: 12 groups with 40-unit
        // cells give 489.
        AcmScrollObj.ContentLength = infoList.Count * AcmGrid.CellHeight + 9.0f;

        AcmGrid.Reposition();


		Dictionary<int, AlchemyProbabilityData> probabilityInfoList = TableDataManager.instance.GetAlchemyProbabilityData();

		// Reads keys 1 through Count, so the probability table's keys must run contiguously from
		// 1. No content length is set for the probability scroll here.
		for (int index = 0; index < probabilityInfoList.Count; index++)
		{
			MakeProbabilityItem(probabilityInfoList[index+1]);
		}

		ProbabilityGrid.Reposition();

        SetViewGrid();
    }

    void SetViewGrid()
    {
		TabEffectObj.SetActive(isEffectInfo);
		TabProbabilityObj.gameObject.SetActive(!isEffectInfo);

		// The active tab's button gets the On sprite and the other button gets Off.
		ImgBtnTabEffectBg.SetSprite((isEffectInfo) ? "CommonButton_nOn" : "CommonButton_nOff");
		ImgBtnTabProbabilityBg.SetSprite((isEffectInfo) ? "CommonButton_nOff" : "CommonButton_nOn");
        
    }

    void MakeItem(bool _isAcmPwdInfo, List<AlchemyOption> _optionGroupInfo)
    {
        // Each group becomes one row under AcmGrid. Row positions are left to AcmGrid.Reposition,
        // which runs after all rows exist.
        GameObject slot_clone = Instantiate(Resources.Load("UI_RH/GachaUI/AlchemyGachaProductInfoItem")) as GameObject;
        slot_clone.transform.parent = AcmGrid.transform;
        slot_clone.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

        AlchemyGachaProductInfoItem infoItem = slot_clone.GetComponent<AlchemyGachaProductInfoItem>();
        infoItem.SetData(_isAcmPwdInfo, _optionGroupInfo);
    }

	void MakeProbabilityItem(AlchemyProbabilityData _data)
	{
		GameObject slot_clone = Instantiate(Resources.Load("UI_RH/GachaUI/AlchemyGachaProbabilityItem")) as GameObject;
		slot_clone.transform.parent = ProbabilityGrid.transform;
		slot_clone.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

		AlchemyGachaProbabilityItem infoItem = slot_clone.GetComponent<AlchemyGachaProbabilityItem>();
		infoItem.SetData(_data);
	}

    void OnClick_Effect()
    {
        // Clicking the tab that is already shown does nothing.
        if (isEffectInfo)
            return;

		isEffectInfo = !isEffectInfo;

        SetViewGrid();
    }

    void OnClick_Probability()
    {
		// Same guard for the probability tab: it acts only when switching away from the
		// option-range tab.
		if (!isEffectInfo)
			return;

		isEffectInfo = !isEffectInfo;

        SetViewGrid();
    }

    void OnClick_Exit()
    {
        // Closing destroys the panel rather than hiding it, so reopening from the draw screen
        // builds a new one.
        MonoBehaviour.Destroy(this.gameObject);
    }
}
