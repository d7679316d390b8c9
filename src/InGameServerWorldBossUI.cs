/*
 * Adds an attack-up buff display to InGameUI. The icon springs in showing the percentage, an info
 * popup springs in beside it, and its end callback shrinks the popup away after a delay.
 */
using UnityEngine;

public class InGameServerWorldBossUI : InGameUI {
	[Header("Atk Up Popup Info")]
	public GameObject m_TimeBuffIconObj;
	public tk2dTextMesh m_TimeBuffPerText;

	public tk2dSlicedSprite m_TimeBuffInfoBack;
	public TextLabel m_TimeBuffInfoText;
	
	public override void set_GuildBattleAtkUp(int _addPer)
	{
		m_TimeBuffIconObj.SetActive(true);
		m_TimeBuffPerText.text = TextData.FormatText(TextData.StatInfoText[3], _addPer);
		m_TimeBuffIconObj.transform.localScale = Vector3.zero;
		TransAni.Scale( m_TimeBuffIconObj ).set( Vector3.one, 0.5f, new EasingFunction( TransType.spring ) );
		
		
		// info Pop up 
		m_TimeBuffInfoBack.gameObject.SetActive(true);
		m_TimeBuffInfoBack.transform.localScale = Vector3.one;
		m_TimeBuffInfoText.text = TextData.FormatText(TextData.GuildUIText[114], _addPer);

		// The popup's scale is zeroed here so the spring animation grows it from nothing, which
		// overrides the unit scale set above.
		m_TimeBuffInfoBack.transform.localScale = Vector3.zero;
		TransAni.Scale( m_TimeBuffInfoBack.gameObject ).set( Vector3.one, 0.5f, 0.0f, new EasingFunction( TransType.spring ), null, null, GuildBattleAtkUpInfoEndDel );
	}
	
	void GuildBattleAtkUpInfoEndDel(Trans _tr)
	{
		float delayTime = 1.0f;
		// After the popup finishes growing, it waits 1 s and then shrinks to zero over 0.2 s.
		TransAni.Scale( m_TimeBuffInfoBack.gameObject ).set( Vector3.zero, 0.2f, delayTime, new EasingFunction( TransType.easeInCirc ), null, null, null );
	}
}
