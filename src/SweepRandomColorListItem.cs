/*
 * Colored card for one random-choice step. A Stop card shows its front, other non-Wait states pick
 * red or blue at random, and the label sprite follows the state's integer value.
 */
using UnityEngine;

public class SweepRandomColorListItem : RandomChoiceListItem 
{
	#region 참조 객체 변수.
	#region Inspector 인자.
	public tk2dSprite m_ColorBack;
	public tk2dSprite m_ResultTextImg;	
	#endregion//Inspector 인자.
	#endregion//참조 객체 변수.	
	public void set_ColorCardState(RandomChoiceState _state)
	{
		if(_state == RandomChoiceState.Wait)
		{
			Debug.LogError("???????????????????????!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!???????????????????????");
		}
		else if(_state == RandomChoiceState.Stop)
		{
			m_ColorBack.SetSprite("Result_card_front");
		}
		else 
		{			
			// Yields 1 to 100, so 50 and above gives red in 51 of 100 cases.
			int rand = Random.Range(1, 101);			
			if(rand >= 50) 
			{
				m_ColorBack.SetSprite("Result_card_red");
			}
			else 
			{
				m_ColorBack.SetSprite("Result_card_blue");
			}
		}
		
		m_ResultTextImg.SetSprite(TextData.getSpriteName(TextData.ImageText, 36+(int)_state));
	}	
	
}
