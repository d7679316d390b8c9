/*
 * Stores a card colour and swaps the text sprite to match it; set_CardColor handles Red and Blue,
 * and any other colour is stored but leaves the sprite as it was.
 */
using UnityEngine;

public class ColorCard : MonoBehaviour {
	public tk2dSprite m_ColorTextImgSp;

	private CardColor m_CardColor;
	public CardColor cardColor
	{
		set { m_CardColor = value; }
		get { return m_CardColor; }
	}

	public void set_CardColor(CardColor _color)
	{
		cardColor = _color;

		switch(cardColor)
		{
		case CardColor.Red:
			m_ColorTextImgSp.SetSprite("Result_card_red");
			break;
		
		case CardColor.Blue:
			m_ColorTextImgSp.SetSprite("Result_card_blue");
			break;
		}
	}
}
