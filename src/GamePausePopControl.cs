/*
 * Pause popup shown during a battle, with buttons to end the battle, toggle sound and continue.
 * Ending takes one of two paths. Surrender-type modes are handed to BattleManager. All other modes
 * go through EndGame, which stops auto retry, sets the battle to released, moves the main state to
 * EndGame and may queue a stage list menu. Release sets the time state recorded in
 * m_ReleaseTimeState. That state stays GameResume unless EndGame has switched it to Normal.
 * Release also saves both sound flags to PlayerPrefs.
 */
using UnityEngine;

public class GamePausePopControl : PopupControl
{
	public TextLabel m_BattleEndText;
	public TextLabel m_SoundText;
	public TextLabel m_ContinueText;
	
	public tk2dUIItem m_EndBtn;
	public tk2dUIItem m_SoundBtn;
	public tk2dUIItem m_ContinueBtn;
	
	public GameObject m_EndObj;
	public GameObject m_SoundObj;
	public GameObject m_ContinueObj;
	
	public tk2dSprite m_SoundIconSp;
	public tk2dSlicedSprite m_SoundBtnSliceSp;
	
	private bool m_bSoundOn;
	private TimeState m_ReleaseTimeState;
	/// <summary>
	/// Holds 2 if BGM was on when the popup opened, plus 4 if effects were on, so it is 0, 2, 4 or
	/// 6.
	/// </summary>
	private int m_nSoundType = 0;
	
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		bool isBossBattle = BattleManager.instance.isRaidBossBattle || BattleManager.instance.battleState == BattleState.StgBossBattle 
			|| BattleManager.instance.battleState == BattleState.Battle_CTBoss || BattleManager.instance.battleState == BattleState.GuildRaid || BattleManager.instance.battleState == BattleState.ServerWorldBossBattle;

		m_EndBtn.OnClick += EndBtnUI;
		m_SoundBtn.OnClick += SoundBtnUI;
		m_ContinueBtn.OnClick += TouchOkButton;
		
		m_nSoundType		= ((SoundManager.instance.BgSoundOn ? 2 : 0) + (SoundManager.instance.EffSoundOn ? 4 : 0));
		// One toggle covers both channels: the popup treats sound as on if either one is.
		m_bSoundOn			= (SoundManager.instance.BgSoundOn || SoundManager.instance.EffSoundOn);
		
		m_BattleEndText.text	= TextData.InGameText[5];
		m_ContinueText.text		= TextData.InGameText[7];
		
		set_SoundBtn(m_bSoundOn);
		
		m_ReleaseTimeState = TimeState.GameResume;
	}

	private void set_CameraBtn(bool _bCameraOff)
	{
		BattleManager.instance.bSkillCameraEffectOff = _bCameraOff;
		int nTxt = !_bCameraOff ? 8 : 9;
		

	}
	
	private void set_SoundBtn(bool _bSound)
	{
		// After the shift, bit 1 is BGM and bit 2 is effects. Example: only effects on gives 4, 4
		// >> 1 = 2, 2 & 1 = 0 and 2 & 2 = 2, so only effects toggle. A type of 0 (both off at
		// open) toggles both.
		if(m_nSoundType == 0 || ((m_nSoundType >> 1) & 0x1) > 0) SoundManager.instance.BgmOn(_bSound);
		if(m_nSoundType == 0 || ((m_nSoundType >> 1) & 0x2) > 0) SoundManager.instance.EffectOn(_bSound);
		
		int nTxt = _bSound ? 8 : 9;
		m_SoundText.text		= string.Format (TextData.InGameText[6], TextData.InGameText[nTxt]);
		m_SoundBtnSliceSp.SetSprite((_bSound) ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
		m_SoundIconSp.SetSprite(_bSound ? "Ingame_25_on" : "Ingame_25_off");
	}
	
	private void EndBtnUI()
	{
		// PvP and boss battles are given up: the battle goes on to the mode's result.
		if (isSurrenderBattle(BattleManager.instance.battleState))
		{
			// Release runs with GameResume still set, so time resumes before the surrender is
			// handed over.
			Release();
			BattleManager.instance.setSurrenderBattle();
			return;
		}

		if (GameData.isRequestStage())
		{
			// For a request stage the server is told the stage ended, with 0 as the result
			// argument.
			NetManager.instance.Send_ReqStageEnd(GameData.SelRequestData.stgIdx, 0, GameData.SelRequestData.requestUserID, GameData.SelRequestData.requestIdx, null, null);
		}
		
		EndGame();

		UIBase pUI = UIManager.instance.NowUiBase();

		// Coming from the counter attack UI, the player is sent back to the counter attack stage
		// list, or to the challenge tower when no stage is selected and that dungeon type is
		// chosen.
		if( pUI != null && GameData.SelectStage != null
		   && GameData.SelectStage.dungeonType == DungeonType.CtAtk 
		   && pUI.uiInfoType == UI_InfoType.CounterAttack)
		{
			UIManager.instance.addUIMenu(UI_InfoType.UI_CtAtkStgLst);
		}
		else if(pUI != null && GameData.SelectStage == null
			&& pUI.uiInfoType == UI_InfoType.CounterAttack && GameData.SelectedDungeonType == DungeonType.ChallengeTower)
		{
			UIManager.instance.addUIMenu(UI_InfoType.ChallengeTower);
		}
	}
	
	// The modes that BattleManager.setSurrenderBattle gives up.
	static bool isSurrenderBattle(BattleState _state)
	{
		// Any state not listed returns false, and ending then goes through EndGame.
		switch (_state)
		{
		case BattleState.UserBattle:
		case BattleState.RankBattle15:
		case BattleState.GuildBattle:
		case BattleState.GuildRaid:
		case BattleState.ServerWorldBossBattle:
		case BattleState.ColosseumOfBloodBattle:
		case BattleState.ChallengeTowerBattle:
		case BattleState.ThreeBattle:
			return true;
		}
		return false;
	}

	private void EndGame()
	{
		// Relies on BattleState order: UserOut is reported only while the state is before
		// ClearBattle.
		if (BattleManager.instance.battleState < BattleState.ClearBattle) 
			ThirdPartyManager.instance.setDungeonBattleEnd(DungeonResult.UserOut);

		UIManager.instance.stop_AutoRetry();
		
		// Set before Release so time is not resumed when the game is ending.
		m_ReleaseTimeState = TimeState.Normal;
		Release();
		
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}
	
	
	#region btn event
	
	private void SoundBtnUI()
	{
		m_bSoundOn = !m_bSoundOn;
		set_SoundBtn(m_bSoundOn);
	}

	#endregion
	
	#region release
	
	public override void Release ()
	{
		TimeManager.instance.set_TimeState(m_ReleaseTimeState);
		// Saved as 1 or 0, read from SoundManager after any toggling.
		PlayerPrefs.SetInt(TextData.FXSoundKey, SoundManager.instance.EffSoundOn ? 1 : 0);
		PlayerPrefs.SetInt(TextData.BGSoundkey, SoundManager.instance.BgSoundOn ? 1 : 0);
		base.Release ();
	}
	#endregion
}
