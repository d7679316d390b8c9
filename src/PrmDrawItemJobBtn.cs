/*
 * A selection button whose SelectUI swaps the back sprite between a selected and a normal common
 * button.
 */
using UnityEngine;

public class PrmDrawItemJobBtn : MonoBehaviour 
{
	public tk2dUIItem	SelectBtn;
	public tk2dSlicedSprite BackImg;
	public tk2dSprite	Icon_Img;
	public tk2dSprite	TextImg;

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}

	public void SelectUI(bool _select)
	{
		BackImg.SetSprite(_select ?  "CommonButton_18" : "CommonButton_nOn");
	}
}
