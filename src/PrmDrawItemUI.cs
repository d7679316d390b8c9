using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Premium select draw (from the gacha screen): a tab a job (PrmDrawItemJobBtn) lists the heroes of
/// that job the draw can give; Draw (SendSelDrawItem) gives one of them, shown as a draw shows a
/// hero, for a held draw or the one whose time has come, and is refused when there is neither; the
/// draws held or the time to the next follow the reply. Back closes it.
/// </summary>
public class PrmDrawItemUI : UIBase
{
	public PrmDrawItemJobBtn[] m_JobBtns;
	public Transform m_ListTr;
	public TextMesh m_CountText;
	public tk2dUIItem m_DrawBtn;
	public tk2dUIItem m_BackBtn;

	const int LINE_NUM = 6;
	const float ICON_GAP = 100f;

	JobType m_SelectJob = JobType.Tanker;
	List<Unit_IconObj> m_IconList = new List<Unit_IconObj>();

	public override void BringIn()
	{
		base.BringIn();
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_DrawBtn.OnClick += TouchDraw;
			for (int i = 0; i < m_JobBtns.Length; ++i)
			{
				JobType job = (JobType)i;
				m_JobBtns[i].SelectBtn.OnClick += () => SelectJob(job);
			}
			SelectJob(m_SelectJob);
		}
		set_CountText();
	}

	/// <summary>
	/// The tab's heroes: the unit table's heroes (MonGroupType.Normal) of the job.
	/// </summary>
	void SelectJob(JobType _job)
	{
		m_SelectJob = _job;
		for (int i = 0; i < m_JobBtns.Length; ++i)
			m_JobBtns[i].SelectUI(i == (int)_job);
		release_Icons();
		foreach (UnitTableData data in TableDataManager.instance.get_UnitTableDic().Values)
		{
			if (data.monGroupType != MonGroupType.Normal || data.jobType != _job)
				continue;
			int n = m_IconList.Count;
			Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_ListTr, new Vector3((n % LINE_NUM) * ICON_GAP, -(n / LINE_NUM) * ICON_GAP, 0f));
			icon.set_UnitData(data);
			m_IconList.Add(icon);
		}
	}

	void set_CountText()
	{
		TimeSpan left = UserMain.instance.PrmDrawItemTm - TimeManager.instance.Now;
		if (UserMain.instance.PrmDrawItemCnt >= 1)
			m_CountText.text = string.Format(TextData.NewGachaUIText[4], UserMain.instance.PrmDrawItemCnt);
		else if (left > TimeSpan.Zero)
			m_CountText.text = string.Format(TextData.NewGachaUIText[5], (int)left.TotalHours, left.Minutes, left.Seconds);
		else
			m_CountText.text = string.Empty;
	}

	void TouchDraw()
	{
		if (UserMain.instance.PrmDrawItemCnt < 1 && UserMain.instance.PrmDrawItemTm > TimeManager.instance.Now)
		{
			PopUpManager.instance.addTimePopDialog(m_CountText.text);
			return;
		}
		NetManager.instance.SendSelDrawItem((int)MonGroupType.Normal, (int)m_SelectJob, ReceiveSelDrawItem);
	}

	/// <summary>
	/// Log: [type, type, hero, count, evolution]; a new hero comes in MonLst, a held one's soul
	/// stones in SoStn ([hero, total]).
	/// </summary>
	void ReceiveSelDrawItem(Dictionary<string, object> _data)
	{
		UserMain.instance.PrmDrawItemCnt = JsonDecode.toInt(JsonKey.SelCnt, _data);
		UserMain.instance.PrmDrawItemTm = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.SelTime, _data));
		set_CountText();

		List<object> log = (List<object>)JsonDecode.toList(JsonKey.Log, _data)[0];
		int tableID = Convert.ToInt32(log[2]);
		int evol = Convert.ToInt32(log[4]);
		long pieces = 0;
		if (_data.ContainsKey(JsonKey.MonLst))
			UserMain.instance.set_NewUnit(tableID, evol);
		if (_data.ContainsKey(JsonKey.SoStn))
		{
			long total = Convert.ToInt64(((List<object>)JsonDecode.toList(JsonKey.SoStn, _data)[0])[1]);
			pieces = total - UserMain.instance.get_ItemCount(MoneyType.SoStn, tableID);
			UserMain.instance.updateSeverPoint(MoneyType.SoStn, tableID, total);
		}
		SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
		PopupData popData = new PopupData(string.Empty);
		popData.set_Object(new List<object> { tableID, evol, pieces });
		PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, popData);
	}

	void release_Icons()
	{
		for (int i = 0; i < m_IconList.Count; ++i)
		{
			m_IconList[i].Release();
			Destroy(m_IconList[i].gameObject);
		}
		m_IconList.Clear();
	}

	public override void backPopUp()
	{
		base.backPopUp();
		release_Icons();
	}
}
