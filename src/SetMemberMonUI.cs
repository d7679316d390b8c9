/*
 * Runs a three-step screen where the player picks one of two monsters per step, then sends the
 * three picks to the server. StepIdx counts finished steps from 0 to 3; SetStepUI rebuilds the two
 * candidate icons for the current row of UnitSelectLst, and SetUnit shows the chosen monster's
 * model, text and skills. Touch_Select stores a pick and advances, Touch_Back undoes the last one,
 * and at step 3 the same button sends the party. Update and TouchMoveUpdate let the player spin or
 * tap the model.
 */
using UnityEngine;
using System.Collections.Generic;
public class SetMemberMonUI : UIBase
{
	private const int SelectStepMax = 3;

	public TextMesh TitleStepText;
	public TextMesh NameText;
	public TextLabel UnitInfoText;

	public GameObject[] JobCheckImgLst;

	public Transform BtnParent;
	public tk2dUIItem SelectBackBtn;
	public tk2dUIItem SelectOkBtn;
	public tk2dUIItem StartBtn;

	public Transform UnitModelParent;
	public TextMesh[] ListUnitName;
	public Transform[] ListUnitIcon;
	public Transform SelectIcon;
	public Transform SkillIconParent;
	public tk2dSprite m_UnitType;

	public tk2dUIScrollableArea m_ScrollArea;
	private Unit_SkillIconObj[] SkillObjLst = new Unit_SkillIconObj[4];
	List<Unit_IconObj> UnitIconLst = new List<Unit_IconObj>();
	/// <summary>
	/// One picked icon per step, filled by Touch_Select and cleared by Touch_Back.
	/// </summary>
	Unit_IconObj[] SelectLst = new Unit_IconObj[SelectStepMax];

	/// <summary>
	/// One row per step, each holding the two table IDs offered at that step.
	/// </summary>
	static int[,] UnitSelectLst = new int[,]
	{
		{1,12},
		{26,60},
		{52,56},
	};

	int StepIdx;
	UnitTableData SelectUnit;
	string	m_UnitAssetName;
	GameObject m_UnitObj;

	public tk2dSlicedSprite m_SkillTitleBack;
	public TextMesh m_SkillTitleName;
	public TextLabel m_SkillTitleSub;
	float m_TitleHei = 45f;
	Vector3 m_TextPos = Vector3.zero;

	/// <summary>
	/// Keys are step indices already reported, so each step's event is sent only once.
	/// </summary>
	Dictionary<int, bool> SendADBrixFlag = new Dictionary<int, bool>();
	public int TutoStep;

	Transform m_selectUnitTrans;
	GameObject m_selectUnitObj;
	bool touchMoveOn;

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.hide_TopUI(true);

		// Handlers and the four skill icons are created only on the first BringIn; later calls
		// reuse them.
		if( !m_bInit )
		{
			m_bInit = true;
			SelectBackBtn.OnClick += Touch_Back;
			SelectOkBtn.OnClick += Touch_Select;
			StartBtn.OnClick += Touch_Select;

			// 스킬 
			GameObject SkillIconObj = Resources.Load("UI_RH/ListItem/Unit_SkillIconObj") as GameObject;
			for(int i = 0; i < 4; i++)
			{
			    GameObject TmpObj = Instantiate(SkillIconObj) as GameObject;
			    Transform tr = TmpObj.transform;
			    tr.parent = SkillIconParent;
			    tr.localScale = Vector3.one;
			    // Skill icons sit 120 units apart along x.
			    tr.localPosition = new Vector3(120.0f * i, 0, -1f);
			    SkillObjLst[i] = TmpObj.GetComponent<Unit_SkillIconObj>();
			}
			SetUnit(null);

			SetStepUI();
			Set_BtnActive();
			Chatting_LobbyText.instance.EnableRopRightChat(false);
		}
	}

	public override void backPopUp()
	{
		AllRelease();
		base.backPopUp();
	}

	public override bool Check_BackKeyEvent()
	{
		Touch_Back();
		return false;
	}

	void AllRelease()
	{
		UnitIconRelese();
		Delete_Unit3dModel();
		Delete_SkillAsset();

		for(int i = 0; i < SelectLst.Length; i++)
		{
			if(SelectLst[i] != null)
			{
				SelectLst[i].Release();
				SelectLst[i] = null;
			}
		}
	}

	void set_SkillTitle(bool _on, Unit_SkillIconObj _obj)
	{
		m_SkillTitleBack.gameObject.SetActive(_on);
		if(_on)
		{
			int idx = 0;
			// Finds which of the four slots the tapped icon is in; that slot index goes into the
			// info text.
			for(int i = 0; i < 4; i++)
			{
				if(SkillObjLst[i] == _obj)
				{
					idx = i;
					break;
				}
			}

			m_SkillTitleName.text = string.Format(TextData.StatInfoText[2], _obj.SkillData.skillName, 1);
			string tmpStr = _obj.SkillData.get_InfoText(1,idx,1);
			m_SkillTitleSub.text = tmpStr;
			float tmpheight = m_SkillTitleSub.GetHeightSize();
			// The name is placed above the description by the description's height plus 20, and
			// the background grows with it.
			m_SkillTitleName.transform.localPosition = m_SkillTitleSub.transform.localPosition + new Vector3(0, tmpheight + 20, 0);
			m_SkillTitleBack.dimensions = new Vector2(400, tmpheight + 80);
			m_SkillTitleBack.transform.localPosition = new Vector3(_obj.transform.localPosition.x -325, _obj.transform.localPosition.y - 205, -1100);
		}
	}

	void SetStepUI()
	{
		int Index = StepIdx;
		// After the last pick StepIdx is 3, so the title stays on step 3 instead of showing 4.
		if(Index >= SelectStepMax)
		{
			Index = SelectStepMax - 1;
		}

		for(int i = 0; i < JobCheckImgLst.Length; i++)
		{
			// Check images are lit for finished steps only, e.g. two at StepIdx 2.
			JobCheckImgLst[i].SetActive( i < StepIdx);
		}

		TitleStepText.text = string.Format( TextData.UserInfoText[13], Index+1);
		
		if(StepIdx <= SelectStepMax - 1)
		{
			UnitIconRelese();
			for( int i=0; i< 2; i++ )
			{
				int UnitIdx = UnitSelectLst[StepIdx, i];
				ListUnitName[i].text = TableDataManager.instance.Dic_UnitTable[UnitIdx].name;
				Unit_IconObj SelectObj = make_SelectedUnitIcon(new UnitData(UnitIdx, 0), ListUnitIcon[i], Touch_UnitIcon);
				UnitIconLst.Add(SelectObj);
			}

			// TutoStep holds the highest step shown so far, so each tutorial trigger, e.g.
			// select_unit_1 at StepIdx 0, fires once and not again after going back.
			if(StepIdx >= TutoStep)
			{
				TutoStep = StepIdx + 1;
				string StepStr = "select_unit_" + TutoStep; //select_unit_1

				if(TutoManager.instance.IsPlay)
				{
					TutoManager.instance.TutoLvUpCheck(StepStr);
				}
				else
				{
					TutoManager.instance.TutoStoryStartCheck(StepStr);
				}
			}
		}
	}

	void UnitIconRelese()
	{
		foreach(var IconObj in UnitIconLst)
		{
			IconObj.Release();
			Destroy(IconObj.gameObject);
		}
		UnitIconLst.Clear();
	}

	Unit_IconObj make_SelectedUnitIcon(UnitData _data, Transform _UnitIconTr, UnitIcon_ClickDel _del)
	{
		Unit_IconObj UnitIcon = UIManager.instance.MakeUnitIconObj(_UnitIconTr, DefineClass.gUIZFrontPos);
		UnitIcon.set_UnitData(_data, _del);
		UnitIcon.m_Mask2.SetActive(false);
		return UnitIcon;		
	}

	void SetUnit(UnitTableData _unit)
	{
		int Index = StepIdx;
		if(Index >= SelectStepMax)
		{
			Index = SelectStepMax - 1;
		}

		// With no unit given, the first candidate of the current row is used.
		if(_unit == null)
		{
			//Set Default
			_unit = TableDataManager.instance.get_UnitTable(UnitSelectLst[Index, 0]);
		}

		// Nothing is rebuilt when the same unit is set again; Touch_Back clears SelectUnit first
		// so this check sees a change.
		if(SelectUnit != _unit)
		{
			SelectUnit = _unit;

			if(StepIdx < SelectStepMax)
			{
				Delete_Unit3dModel();
				Delete_SkillAsset();
				
				if(_unit == null)
				{
					NameText.text = string.Empty;
					UnitInfoText.text = string.Empty;
					SelectIcon.gameObject.SetActive(false);
					for(int i=0; i<4; i++)
					{
						SkillObjLst[i].gameObject.SetActive(false);
					}

				}
				else
				{
					
					NameText.text = _unit.name;
					if(TextData.UnitIInfoText.ContainsKey(_unit.tableID))
					{
						UnitInfoText.text = TextData.UnitIInfoText[_unit.tableID];
					}
					else
					{
						UnitInfoText.text = string.Empty;
					}

					m_UnitAssetName = SelectUnit.assetID.ToString();
					// The model is created later in unitLoadComDel once the asset has loaded.
					AssetManager.instance.LoadUnit(m_UnitAssetName, unitLoadComDel);

					float as3 = UnitInfoText.renderer.bounds.size.y;
					// Short text is centered under the title; long text is pinned to the top, e.g.
					// visible 300 and text 400 gives 150 - 45 - 200 = -95.
					if(m_ScrollArea.VisibleAreaLength > as3 + m_TitleHei)
					{			
						m_TextPos.y = -m_TitleHei/2f;
					}
					else
					{
						m_TextPos.y = m_ScrollArea.VisibleAreaLength/2f - m_TitleHei -  as3/2f ;
					}
					UnitInfoText.transform.localPosition = m_TextPos;
					m_ScrollArea.ContentLength = as3 + m_TitleHei+ 5;
					m_ScrollArea.Value = 0;
					
					//Select
					for( int i=0; i<2; i++ )
					{
						// The highlight moves to whichever of the two list icons holds this unit.
						if(UnitSelectLst[Index, i] == _unit.tableID)
						{
							SelectIcon.gameObject.SetActive(true);
							SelectIcon.position = ListUnitIcon[i].position + new Vector3(0, 0, -3f);
						}
					}
					
					//skill
					for(int i=0; i<4; i++)
					{
						SkillObjLst[i].gameObject.SetActive(true);
						SkillObjLst[i].SetSkill(_unit, i, set_SkillTitle);
					}
					
					m_UnitType.SetSprite(TextData.FormatText(TextData.Hero_JobType, (int)_unit.attackType));
				}
			}
		}

		// The start button appears only after all three picks.
		StartBtn.gameObject.SetActive(StepIdx >= SelectStepMax);
	}

	void Set_BtnActive()
	{
		bool OnLeft = (StepIdx > 0);
		SelectBackBtn.transform.parent.gameObject.SetActive(OnLeft);

		bool OnRight = ( SelectUnit != null && StepIdx < SelectStepMax);
		SelectOkBtn.transform.parent.gameObject.SetActive(OnRight);

		float xpos = 0f;
		// Only OK gives 226, only Back gives 389, both or neither give 310.
		if(!OnLeft && OnRight)
		{
			xpos = 226f;
		}
		else if(OnLeft && !OnRight)
		{
			xpos = 389f;
		}
		else
		{
			xpos = 310f;
		}

		BtnParent.localPosition = new Vector3(xpos, BtnParent.localPosition.y, BtnParent.localPosition.z);
	}

	void unitLoadComDel(string _name)
	{
		// Made facing the camera, rotated 180 degrees about y, on the GUI layer.
		m_UnitObj = UnitManager.instance.make_GUIUnit(_name
													, Vector3.zero
													, new Vector3(0, 180f, 0)
													, UnitModelParent
													, TextData.GUILayer
													, false);
		
		if(!Main.instance.isLowModeOption)
		{
		    SkinnedMeshRenderer smr = m_UnitObj.GetComponentInChildren<SkinnedMeshRenderer>();
		    smr.quality = SkinQuality.Bone4;
		}
		
		if(m_UnitObj != null)
		{
		    Animation anim = m_UnitObj.GetComponentInChildren<Animation>();
		    if(anim != null)
		    {
		        anim.CrossFadeQueued(TextData.Unit_AniName[(int)(AniState.IDLE)]);
		    }

		    m_UnitObj.GetComponent<CharacterController>().enabled = true;
		    
		    m_UnitObj.tag = TextData.HERO;
		}
	}

	void Delete_Unit3dModel()
	{
		if(!string.IsNullOrEmpty(m_UnitAssetName))
		{
			AssetManager.instance.ReleaseAsset(m_UnitAssetName);
			m_UnitAssetName = string.Empty;
		}

		// The asset is released by name first, then the scene object destroyed, so both are clear
		// before a new unit loads.
		if(m_UnitObj != null)
		{
			Destroy(m_UnitObj);
			m_UnitObj = null;
		}
	}

	void Delete_SkillAsset()
	{
		for(int i=0; i < 4; i++)
		{
			if(SkillObjLst[i] != null)
			{
				SkillObjLst[i].Release();
			}
		}
	}

	void Touch_Select()
	{
		if(SelectUnit == null)
		{
			return;
		}

		if(SendADBrixFlag.ContainsKey(StepIdx) == false)
		{
			SendADBrixFlag[StepIdx] = true;
			// Reports 60 to 63, one per step index.
			ThirdPartyManager.instance.sendFirstTimeExperience(60+StepIdx);
		}
		//check
		if(StepIdx < SelectStepMax)
		{
			for( int i=0; i<UnitIconLst.Count; i++ )
			{
				if(UnitIconLst[i].tableID == SelectUnit.tableID)
				{
					// A copy of the picked icon is placed over the list icon and, over 0.5 s,
					// shrinks to 0.7 scale and moves to the step's slot beside its check image.
					Unit_IconObj SelectObj = make_SelectedUnitIcon( 
																new UnitData(SelectUnit.tableID, 0)
																			, JobCheckImgLst[StepIdx].transform.parent
																			, null);
					GameObject FlyObj = SelectObj.gameObject;
					float flyTime = 0.5f;
					FlyObj.transform.position = UnitIconLst[i].transform.position + new Vector3(0, 0, -5f);
					TransManager.instance.Get(FlyObj, true).Scale.set(Vector3.one * 0.7f, flyTime);
					TransManager.instance.Get(FlyObj, true).position.set(new Vector3(0, 0, -5f), flyTime);

					SelectLst[StepIdx] = SelectObj;

					break;
				}
			}

			// Advancing then calling SetUnit(null) loads the next row's first candidate.
			StepIdx++;
			SetUnit(null);
			SetStepUI();
		}
		else
		{
			string UnitStr = string.Empty;

			// Joins the three table IDs in step order, e.g. "1,26,52".
			for( int i=0; i<SelectLst.Length; i++ )
			{
				if(UnitStr != string.Empty)
				{
					UnitStr += ",";
				}
				UnitStr += SelectLst[i].tableID.ToString();
			}
			NetManager.instance.Send_SetMemberMon(UnitStr, Recive_SetMemberMon);
		}
		Set_BtnActive();
	}

	void Touch_Back()
	{
		if(StepIdx <= 0)
		{
			return;
		}

		StepIdx--;
		// Going back removes the icon stored for the step being undone.
		if(SelectLst[StepIdx] != null)
		{
			SelectLst[StepIdx].Release();
			Destroy(SelectLst[StepIdx].gameObject.gameObject);
			SelectLst[StepIdx] = null;
		}
		SelectUnit = null;
		SetUnit(null);
		SetStepUI();
		Set_BtnActive();
	}

	void Recive_SetMemberMon(Dictionary<string, object> _data)
	{
		UserMain.instance.set_UnitData(_data);

		TutoManager.instance.Set_TutoFlag(TutoBitFlag.TUTO_CHOICE_MONLST);

		List<int> UnitIDLst = new List<int>();
		for( int i=0; i<SelectLst.Length; i++ )
		{
			UnitIDLst.Add(SelectLst[i].tableID);
		}

		// Sets the normal dungeon party to the three picked IDs in step order.
		UserMain.instance.set_PartyInfo(DungeonType.Normal, 65, UnitIDLst);

		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();

		UIManager.instance.refreshMenuControl();
		
		TutoManager.instance.TutoStoryStartCheck("select_unit_end");

		Chatting_LobbyText.instance.EnableRopRightChat(true);
	}

	void Touch_UnitIcon(Unit_IconObj _obj)
	{
		SetUnit(_obj.m_Data.unitTableData);
	}

	void Update()
	{
		// When another UI is in front and a popup is open, any touched model is dropped.
		if(UIManager.instance.NowUiBase() != this && PopUpManager.instance.get_PopNum() > 0)
		{
			m_selectUnitObj = null;
			return;
		}
				
		if(Input.GetMouseButtonDown(0))
		{
			if(CameraManager.instance.checkUIEvent(Input.mousePosition))
			{
				// Only a touch that the UI check lets through is raycast against GUI-layer units
				// up to 5000 units away.
				m_selectUnitObj = CameraManager.instance.check_TouchUnit(CameraManager.instance.GUICamera, 5000f, TeamType.Max);
			}
			else
			{
				m_selectUnitObj = null;
			}
			
			if(m_selectUnitObj != null)
			{
				m_selectUnitTrans = m_selectUnitObj.transform;
				touchMoveOn = true;
				// Rotation follows the drag through the tk2d input update until the button is
				// released.
				tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			// m_selectUnitObj is still set only if the touch did not drag, so a plain tap plays an
			// action.
			if(m_selectUnitObj != null)
			{
				Animation anim = m_selectUnitObj.GetComponentInChildren<Animation>();
				if(anim!=null)
				{
					// The upper bound is exclusive, so this picks animation 12, 13 or 14, then
					// returns to idle.
					int iRan = Random.Range(12, 15);
					string playName = TextData.Unit_AniName[iRan];

					if(anim.GetClip(playName) != null)
					{
						anim.Play(playName);
						anim.PlayQueued(TextData.Unit_AniName[(int)(AniState.IDLE)]);
					}
				}
			}

			if(touchMoveOn)
			{
				tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
			}
		}
	}

	void TouchMoveUpdate()
	{
		float ch = 0;

		if(Input.touchCount > 0)
	 	{
			ch = -Input.touches[0].deltaPosition.x;
	 	}
	 	else
	 	{
	 	  	ch = -Input.GetAxis(TextData.MouseX);
		 }

		if(ch != 0) 
		{
			// A horizontal drag of 3 turns the model -30 degrees about y; any movement also
			// cancels the tap animation.
			m_selectUnitTrans.rotation *= Quaternion.AngleAxis(ch * 10f, Vector3.up);
			m_selectUnitObj = null;
		}
	}
}
