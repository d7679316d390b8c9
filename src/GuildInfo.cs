/*
 * Fills one guild's info panel from a GuildData: name, intro, notice, ranking text and points,
 * total power, a rank badge, level and experience. set_Data must run first, since it stores the
 * data that set_GuildNotice reads and it wires the buttons that open the contribution ratio and
 * experience-method popups. Each setter checks its own fields for null and leaves unassigned ones
 * untouched, so the same component can drive panels that lack some labels.
 */
using UnityEngine;

public class GuildInfo : MonoBehaviour
{
	private GuildData m_GuildData;

	public TextReSize m_GuildName;
	public TextLabel m_GuildIntro;
	public TextLabel m_GuildNotice;
	public TextMesh m_RankingBaseText;
	public TextMesh m_RankingText;
	public TextMesh m_RankingPointBaseText;
	public TextMesh m_RankingPointText;
	public TextMesh m_TotalPowerText;
	public TextMesh TxtTotalPower;
	public tk2dSprite m_RankIcon;
	public tk2dSprite m_RankIconNum;

	[Header("[Guild Level Info]")]
	public TextMesh TxtLevelTitle;
	public TextLabel TxtLevel;
	public tk2dTextMesh TxtExp;
	public tk2dUIProgressBar ExpProgressBar;
	public GameObject ExpBarObj;

	public tk2dUIItem ContributionRatioBtn;				// 길드 기여도별 보상
	public Transform ContributionRatioParentObj;			// 그룹

	public tk2dUIItem ViewExpGetMethodBtn;					// 경험치 획득 방법

	public void set_Data(GuildData _data)
	{
		m_GuildData = _data;

		set_GuildName(m_GuildData.name);
		set_GuildIntro(m_GuildData.info);
		set_GuildNotice(m_GuildData.notice);
		set_RankingBaseText();
		set_RankingText(m_GuildData.rankNum);
		set_RankingPointBaseText();
		set_RankingPointText(m_GuildData.rankPoint);
		set_TotalPower(m_GuildData.totalBattlePoint);
		set_RankIcon(m_GuildData.rankNum);

		SetLevel(m_GuildData.Level);
		SetExp(m_GuildData.Level, m_GuildData.Exp);

		if(ContributionRatioBtn != null)
		{
			// Removing the handler before adding it keeps a single handler per button when
			// set_Data is called again.
			ContributionRatioBtn.OnClick -= OpenContributionRatioUI;
			ContributionRatioBtn.OnClick += OpenContributionRatioUI;
		}
		if(ViewExpGetMethodBtn != null)
		{
			ViewExpGetMethodBtn.OnClick -= OnClick_OpenExpGetMethod;
			ViewExpGetMethodBtn.OnClick += OnClick_OpenExpGetMethod;
		}
	}

	public void set_GuildName(string _name)
	{
		if (m_GuildName != null)
		{
			m_GuildName.text = _name;
		}
		else
		{
		}
	}

	public void set_GuildIntro(string _intro)
	{
		if (m_GuildIntro != null)
		{
			m_GuildIntro.text = _intro;
		}
		else
		{
		}
	}

	public void set_GuildNotice(string _notice)
	{
		if (m_GuildNotice != null)
		{
			// Shows the stored m_GuildData.notice, so set_Data must already have run; a null or
			// empty notice shows the fallback GuildUIText[14].
			m_GuildNotice.text = string.IsNullOrEmpty(m_GuildData.notice) ? TextData.GuildUIText[14] : m_GuildData.notice;
		}
		else
		{
		}
	}
	
	public void set_RankingBaseText()
	{
		if (m_RankingBaseText != null)
		{
			m_RankingBaseText.text = TextData.GuildUIText[2];
		}
		else
		{
		}
	}

	public void set_RankingText(int _rankNum)
	{
		if (m_RankingText != null)
		{
			m_RankingText.text = string.Format(TextData.GuildUIText[5], _rankNum);
		}
		else
		{
		}
	}

	public void set_RankingPointBaseText()
	{
		if (m_RankingPointBaseText != null)
		{
			m_RankingPointBaseText.text = TextData.GuildUIText[12];
		}
		else
		{
		}
	}

	public void set_RankingPointText(int _point)
	{
		if (m_RankingPointText != null)
		{
			m_RankingPointText.text = _point.ToString();
		}
		else
		{
		}
	}

	public void set_TotalPower(int _power)
	{
		if (m_TotalPowerText != null)
		{
			// With a separate value field, the label gets the title and TxtTotalPower gets the
			// number; without one, both go into the label through StatInfoText[0].
			if(TxtTotalPower != null)
			{
				m_TotalPowerText.text = TextData.GuildUIText[13];
				TxtTotalPower.text = _power.ToString();
			}
			else if(m_TotalPowerText != null)
			{
				m_TotalPowerText.text = string.Format(TextData.StatInfoText[0], TextData.GuildUIText[13], _power);
			}
		}
		else
		{
		}
	}

	// 길드 정보 순위 숫자 표시 로직 변경
	public void set_RankIcon(int _rankNum)
	{
		// Both sprites must be assigned or nothing changes. Each band picks a badge sprite and a
		// number sprite offset from that band's RANKNum_ base, and places the number sprite at its
		// own local position. A rank below 1 matches no band and leaves both sprites as they were.
		if (m_RankIcon != null && m_RankIconNum != null)
		{
			//rankNum이 1이면 첫번째 골드 AnimGold_01 1개만 출력.
			if (_rankNum == 1)
			{
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimGold_01));
				m_RankIconNum.gameObject.SetActive(false);
			}

			//rankNum이 2, 3, 4 이면 두번째 실버AnimSilver_01와 숫자키(2, 3, 4) 출력.
			else if (_rankNum >= 2 && _rankNum <= 4)
			{
				// Rank 2 gives offset 1, rank 3 gives 2 and rank 4 gives 3.
				int count = (_rankNum - 1);
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimSilver_01));
				m_RankIconNum.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.RANKNum_B + count));
				m_RankIconNum.transform.localPosition = new Vector3(-0.5f, 0, -1.0f);
				m_RankIconNum.gameObject.SetActive(true);
			}

			//rankNum이 5 ~ 20 이면 세번째 브론즈_AnimBronze_01와 숫자키(1, 5, 10, 15) 출력.
			else if (_rankNum >= 5 && _rankNum <= 20)
			{
				// (rank-1)/5 capped at 3: rank 5 gives 0, 6-10 give 1, 11-15 give 2 and 16-20 give
				// 3.
				int count = (_rankNum - 1) / 5 <= 3 ? (_rankNum - 1) / 5 : 3;
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimBronze_01));
				m_RankIconNum.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.RANKNum_C + count));
				m_RankIconNum.transform.localPosition = new Vector3(0, 4, -1.0f);
				m_RankIconNum.gameObject.SetActive(true);
			}

			//rankNum이 21 ~ 50 이면 3번째 회색_AnimGray_02와 숫자키((1, 3, 5, 7) + 출력.
			else if (_rankNum >= 21 && _rankNum <= 50)
			{
				// (rank-11)/10: ranks 21-30 give 1, 31-40 give 2 and 41-50 give 3.
				int count = (_rankNum - 11) / 10;
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimGray_02));
				m_RankIconNum.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.RANKNum_D + count));
				m_RankIconNum.transform.localPosition = new Vector3(0, 12, -1.0f);
				m_RankIconNum.gameObject.SetActive(true);
			}
			
			//rankNum이 51 ~ 80 이면 4번째 회색_AnimGray_01와 숫자키(11, 13, 14, 17) 출력.
			else if (_rankNum >= 51 && _rankNum <= 80)
			{
				// (rank-41)/10: ranks 51-60 give 1, 61-70 give 2 and 71-80 give 3.
				int count = (_rankNum - 41) / 10;
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimGray_01));
				m_RankIconNum.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.RANKNum_E + count));
				m_RankIconNum.transform.localPosition = new Vector3(-1.0f, 12, -1.0f);
				m_RankIconNum.gameObject.SetActive(true);
			}

			//rankNum이 81 이상이면 5번째 회색1군_AnimBase_01와 숫자키(11, 51, 101, 151)출력.
			else if (_rankNum >= 81)
			{
				// The check and the value use rank-101: rank 81 gives 0, 150 gives
				// 0, 151 gives 1, 201 or higher gives 3.
				int count = (_rankNum - 101) / 50 <= 1 ? (_rankNum - 101) / 50 : 3;
				m_RankIcon.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.AnimBase_01));
				m_RankIconNum.SetSprite(TextData.getSpriteName(TextData.RankBattle, (int)RankBattle.RANKNum_F + count));
				m_RankIconNum.transform.localPosition = new Vector3(-0.5f, 7, -1.0f);
				m_RankIconNum.gameObject.SetActive(true);
			}
		}
		else
		{
		}
	}

	public void SetLevel(int _level)
	{
		if(TxtLevelTitle != null)
		{
			TxtLevelTitle.text = TextData.GuildLvText[23];
		}

		if(TxtLevel != null)
		{
			TxtLevel.text = string.Format(TextData.GuildLvText[0], _level);
		}
	}

	public void SetExp(int _level, int _exp)
	{
		if(ExpProgressBar == null)
		{
			return;
		}

		// The bar shows exp divided by the level's NeedExp, so 150 of 300 gives 0.5. With no table
		// row for the level, the bar is 0 and maxExp stays 0.
		GuildLevelTableData data = TableDataManager.instance.GetGuildLevelData(_level);
		int maxExp = 0;

		if(data == null)
		{
			ExpProgressBar.Value = 0.0f;
		}
		else
		{
			maxExp = data.NeedExp;
			ExpProgressBar.Value = (float)_exp / (float)maxExp;
		}
		if(ExpBarObj != null)
		{
			// The bar object is shown only when exp is above 0.
			ExpBarObj.SetActive(_exp > 0 ? true : false);
		}

		if(TxtExp == null)
		{
			return;
		}

		// A level at or past the level table's entry count shows MAXStr in place of the needed
		// exp. Below that, a level with no table row shows exp/0.
		if(_level >= TableDataManager.instance.Dic_GuildLevelTable.Count)
		{
			TxtExp.text = _exp + "/" + TextData.MAXStr;
		}
		else
		{
			TxtExp.text = _exp + "/" + maxExp;
		}
	}

	private void OpenContributionRatioUI()
	{
		// The popup is parented to this panel at local z -1000, and Init is called only after
		// parenting; the experience-method popup below uses z -1550.
		GameObject popUpObj = Instantiate(Resources.Load("UI_RH/GuildUI/UI_GuildContributionRatio")) as GameObject;
		UI_GuildContributionRatio script = popUpObj.GetComponent<UI_GuildContributionRatio>();
		popUpObj.transform.parent = transform;
		popUpObj.transform.localPosition = new Vector3(0f, 0f, -1000f);
		script.Init();
	}
	private void OnClick_OpenExpGetMethod()
	{
		GameObject popUpObj = Instantiate(Resources.Load("UI_RH/GuildUI/UI_GuildBuffCheck")) as GameObject;
		UI_GuildBuffCheck script = popUpObj.GetComponent<UI_GuildBuffCheck>();
		popUpObj.transform.parent = transform;
		popUpObj.transform.localPosition = new Vector3(0f, 0f, -1550f);
		script.Init();
	}

}
