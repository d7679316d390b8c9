/*
 * Holds the label that one cartoon panel's dialogue line is written into.
 */
using UnityEngine;

public class CartoonTextObj : MonoBehaviour {
	public TextLabel m_Text;

	public void set_Text(string _text)
	{
		m_Text.text = _text;
	}
}
