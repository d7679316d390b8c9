/*
 * Plays the counter-attack intro. SetInit starts a text sequence in which each of TEXT_INDEX_MAX
 * lines fades in, stays for viewDelayTime seconds and fades out, driven by StateChange and Update.
 * After the last line, or when skip is pressed, a transition effect plays. Then the counter-attack
 * screen opens and this object destroys itself.
 */
using UnityEngine;

public class UICounterAttackIntro : MonoBehaviour 
{
	public TextLabel	TxtContent;
	public MeshRenderer	TxtRenderer;
	public tk2dUIItem	BtnSkip;

	enum IntroState
	{
		FadeIn = 0,
		View,
		FadeOut,
		Max,
	}
	private IntroState introState;
	private int TEXT_INDEX_MAX = 6;
	private int textIndex = 0;
	private float viewDelayTime = 3f;
	
	private Color changeAlpha = new Color(1,1,1,0);
	private float fadeAlpha = 0;
	
	public void SetInit()
	{
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Battle);

		BtnSkip.OnClick += OnClick_Skip;	

		TxtRenderer.material.color = changeAlpha;
		
		// Starting from Max makes the first StateChange load text 0 and begin fading in.
		introState = IntroState.Max;
		textIndex = 0;

		StateChange();
	}
	
	void StateChange()
	{
		if(introState == IntroState.FadeOut || introState == IntroState.Max)
		{
			if(textIndex < TEXT_INDEX_MAX)
			{
				introState = IntroState.FadeIn;
				// Lines come from CounterAttackUIText, starting at index 5.
				TxtContent.text = TextData.CounterAttackUIText[5 + textIndex];

				fadeAlpha = 0;
				textIndex ++;
			}
			else
			{
				introState = IntroState.Max;
				OnClick_Skip();
			}
		}
		else if(introState == IntroState.FadeIn)
		{
			introState = IntroState.View;
			fadeAlpha = 1;

			// Update does not fade during View; this delayed call moves the state on to FadeOut
			// after the delay.
			Invoke("StateChange", viewDelayTime);
		}
		else if(introState == IntroState.View)
		{
			introState = IntroState.FadeOut;
		}
	}
	
	void Update() 
	{
		if(introState == IntroState.Max || introState == IntroState.View)
			return;
		
		if(introState == IntroState.FadeIn)
		{
			if(fadeAlpha < 1)
				fadeAlpha += Time.deltaTime;
		}
		else if(introState == IntroState.FadeOut)
		{
			if(fadeAlpha > 0)
				fadeAlpha -= Time.deltaTime;
		}

		// Reaching either end of the fade advances the state: full alpha ends FadeIn, and zero
		// alpha ends FadeOut.
		if(fadeAlpha <= 0 || fadeAlpha >= 1)
			StateChange();
		
		changeAlpha.a = fadeAlpha;
		TxtRenderer.material.color = changeAlpha;
	}
	
	private void OnClick_Skip()
	{

		TxtContent.gameObject.SetActive(false);
		
		GameObject a = Instantiate(Resources.Load("Effect/UI/Next_stage")) as GameObject;
		NextStage next_stage = a.GetComponent<NextStage>();
		next_stage.SetDestroyTime(1f);

		Invoke("StartCounterAttack", 0.3f);
	}

	private void StartCounterAttack()
	{
		// Saves the user ID under CntAtkIntro in PlayerPrefs before opening the counter-attack
		// screen.
		PlayerPrefs.SetString("CntAtkIntro", UserMain.instance.UserID.ToString());

		UIManager.instance.Dismiss_UI();
		UIManager.instance.addBotUIMenu(UI_InfoType.CounterAttack);


		Destroy(this.gameObject);
	}
}
