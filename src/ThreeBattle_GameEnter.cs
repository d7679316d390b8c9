/*
 * Shows the screen before a three-player PVP battle starts. The player's name, party power and
 * three unit models appear on one side and the rival's on the other, then a five-second countdown
 * starts the battle. BringIn loads the party from GameData.battlePartyList and sets the rival side
 * to waiting. Update then polls ThreeBattleManager.battleEnemyUser and calls setEnemyData when a
 * rival with units appears, or with null when it disappears. Models load asynchronously, and each
 * load callback puts its model into a matching empty slot of its side's three-slot arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3인 PVP 실제 게임으로 진입하기 전의 처리
/// </summary>
public class ThreeBattle_GameEnter : UIBase
{
	public TextMesh m_UserName;
	public TextMesh m_RivalName;
	public tk2dTextMesh m_PartyPower;
	public Transform[] m_aPartyTr;
	public GameObject[] m_aPartyEffect;

	public tk2dTextMesh m_RivalPartyPower;
	public Transform[] m_aRivalPartyTr;
	public GameObject[] m_aRivalPartyEffect;

	public tk2dTextMesh m_countText;

	private RankUserData m_pEnemyData;

	private float m_nCount;

	private float FriendOutCheckTimer;
	private string cntStr;
	private bool m_bBattleStarted;

	/// <summary>
	/// Slot arrays for the player's side: unitAssetName[i] names the asset requested for slot i and
	/// unitObjList[i] holds its model once made, so a load callback can find its slot by name.
	/// </summary>
	private GameObject[] unitObjList = new GameObject[3];
	private string[] unitAssetName = new string[3];


	private GameObject[] enemyUnitObjList = new GameObject[3];
	private string[] enemyUnitAssetName = new string[3];

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.hide_BotBtn(true);

		m_UserName.text = UserMain.instance.playerNickName;
		int value = 0;
		for( int i=0; i<GameData.battlePartyList.Count; ++i)
		{
			value += UserMain.instance.get_UnitData( GameData.battlePartyList[i] ).power;
		}
		m_PartyPower.text = value.ToString();
		load_PartyData();

		// Null shows "Waiting..", clears the rival slots and hides the countdown until Update
		// finds a rival.
		setEnemyData(null);

		if ( !m_bInit )
		{
			m_bInit = true;
		}
	}


	public override void backPopUp()
	{
		Release();
		base.backPopUp();
	}

	void Release()
	{
		for (int i = 0; i < unitObjList.Length; ++i)
		{
			ReleaseUnit(i);
		}
	}

	void pvpBattleStart()
	{
		ThreeBattleManager.instance.startBattle();

	}




	void load_PartyData()
	{
		// Destroys models and releases assets left from an earlier entry, so every slot is empty
		// before the callbacks fill them again.
		Release();
		LoadUnit(GameData.battlePartyList, myUnitLoadComDel );

	}
	public void setEnemyData( RankUserData _pData)
	{
		m_pEnemyData = _pData;

		m_RivalName.text = m_pEnemyData == null ? "Waiting.." : m_pEnemyData.NkNm;

		int value = 0;
		for( int i=0; i<3; ++i)
		{
			// Each slot is cleared first, so passing the same data again reloads its models and
			// passing null leaves all three empty.
			ReleaseEnemyUnit(i);
			if (m_pEnemyData != null && i < m_pEnemyData.unitList.Count)
			{
				m_pEnemyData.unitList[i].reset_UnitData(true, false, false);
				value += m_pEnemyData.unitList[i].power;

				enemyUnitAssetName[i] = m_pEnemyData.unitList[i].assetID.ToString();
				AssetManager.instance.LoadUnit(enemyUnitAssetName[i], enemyUnitLoadComDel);
			}
		}
		m_RivalPartyPower.text = value.ToString();


		m_countText.gameObject.SetActive(m_pEnemyData != null);
		m_nCount = 5.0f;
		m_bBattleStarted = false;
		if (m_pEnemyData != null)
		{
			SoundManager.instance.playFxSound(SoundIndex.Stage_G_Start);
		}
	}

	#region UNIT_LOAD_FUNCTION
	/// <summary>
	/// Expects at most three entries, one per slot; the load callback, not this loop, decides which
	/// slot each model lands in.
	/// </summary>
	void LoadUnit(List<int> partyList, assetLoadCompleteDel _del)
	{

		int assetId = 0;
		for (int i = 0; i < partyList.Count; ++i)
		{
			assetId = UserMain.instance.get_UnitData(partyList[i]).assetID;
			unitAssetName[i] = assetId.ToString();
			AssetManager.instance.LoadUnit(unitAssetName[i], _del);
		}

	}
	void ReleaseUnit(int i)
	{
		if (unitObjList[i] != null)
		{
			Destroy(unitObjList[i]);
			unitObjList[i] = null;
		}

		if (!String.IsNullOrEmpty(unitAssetName[i]))
		{
			AssetManager.instance.ReleaseAsset(unitAssetName[i]);
			unitAssetName[i] = null;
		}
	}
	void ReleaseEnemyUnit(int i)
	{
		if (enemyUnitObjList[i] != null)
		{
			Destroy(enemyUnitObjList[i]);
			enemyUnitObjList[i] = null;
		}

		if (!String.IsNullOrEmpty(enemyUnitAssetName[i]))
		{
			AssetManager.instance.ReleaseAsset(enemyUnitAssetName[i]);
			enemyUnitAssetName[i] = null;
		}
	}
	GameObject makeUnit(string _name, Transform _trans)
	{
		GameObject modelObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero, Vector3.zero, _trans, TextData.GUILayer, false);
		if (modelObj != null)
		{
			Animation anim = modelObj.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				anim.CrossFadeQueued(TextData.Unit_AniName[1]);
			}
		}
		return modelObj;
	}
	

	void myUnitLoadComDel(string _name)
	{
		// Takes the first slot whose name matches and that has no model yet, so when two slots
		// share an asset name each callback fills the next empty one; if nothing matches, slot 0
		// is used.
		int target = 0;
		for (int i = 0; i < unitAssetName.Length; ++i)
		{
			if (unitAssetName[i] == _name && unitObjList[i] == null)
			{
				target = i;
				break;
			}
		}
		GameObject obj = makeUnit(_name, m_aPartyTr[target]);
		if (obj != null)
		{
			unitObjList[target] = obj;
			m_aPartyEffect[target].SetActive(true);
		}
	}
	void enemyUnitLoadComDel(string _name)
	{
		int target = 0;
		for (int i = 0; i < enemyUnitAssetName.Length; ++i)
		{
			if (enemyUnitAssetName[i] == _name && enemyUnitObjList[i] == null)
			{
				target = i;
				break;
			}
		}
		GameObject obj = makeUnit(_name, m_aRivalPartyTr[target]);
		if (obj != null)
		{
			enemyUnitObjList[target] = obj;
			m_aRivalPartyEffect[target].SetActive(true);
		}
	}
	#endregion

	// The countdown leads to the battle: the device back doesn't leave it.
	public override bool Check_BackKeyEvent()
	{
		return false;
	}

	void Update()
	{
		// Once two seconds have built up, the friend-match check runs on every later frame, since
		// the timer is not reset.
		FriendOutCheckTimer += Time.deltaTime;
		if (FriendOutCheckTimer >= 2.0f)
		{
			ThreeBattleManager.instance.UpdateFriendMatchOutCheck();
		}

		if (m_pEnemyData == null
			&& ThreeBattleManager.instance.battleEnemyUser != null
			&& ThreeBattleManager.instance.battleEnemyUser.unitList.Count != 0)
		{
			setEnemyData(ThreeBattleManager.instance.battleEnemyUser);
		}

		if (m_pEnemyData != null)
		{
			if ( ThreeBattleManager.instance.battleEnemyUser == null )
			{
				setEnemyData(null);
			}
			else if (!m_bBattleStarted)
			{
				// 활성화상태 일땐 체크
				m_nCount -= Time.deltaTime;
				// The label shows the whole seconds left plus one: 4.99 shows 5, 0.5 shows 1, and
				// -0.01 truncates to 0 and still shows 1, so each number stays up about one second
				// and gets one punch and sound.
				cntStr = ((int)m_nCount + 1).ToString();
				if ( cntStr != m_countText.text)
				{
					m_countText.text = cntStr;
					PunchScale.Do(m_countText.gameObject, DefineClass.gJJumOVector, 0.5f);
					SoundManager.instance.playFxSound(SoundIndex.Stage_G_Start);
				}

				if( m_nCount <= 0)
				{
					// The flag stops the countdown so startBattle runs once per rival;
					// setEnemyData clears it again.
					m_bBattleStarted = true;
					SoundManager.instance.playFxSound(SoundIndex.Start_Logo);
					pvpBattleStart();
				}
			}
		}

	}
}
