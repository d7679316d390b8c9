/*
 * Wires the chat, option and post buttons to open their UIs. During a tutorial, chat and option
 * are ignored and post opens only at the "post_reward" step. refreshUI shows the post alarm from
 * isNewPost.
 */
using System;
using UnityEngine;

public class TopRightUIControl : MonoBehaviour
{
	public tk2dUIItem m_ChattingBtn;
	public tk2dUIItem m_PostBtn;
	public tk2dUIItem m_OptionBtn;
	public GameObject m_PostAlarm;
	private void Start()
	{
		this.m_ChattingBtn.OnClick += new Action(this.TouchChatBtn);
		this.m_OptionBtn.OnClick += new Action(this.TouchOpBtn);
		this.m_PostBtn.OnClick += new Action(this.TouchPostBtn);
		// Registering under ID 77 lets the tutorial target the post button.
		TutoManager.instance.BtnAdd(77, this.m_PostBtn.gameObject);
	}
	public void refreshUI()
	{
		this.m_PostAlarm.SetActive(UserMain.instance.isNewPost);
	}
	private void TouchChatBtn()
	{
		if (TutoManager.instance.IsPlay)
		{
			return;
		}
		UIManager.instance.addUIMenu(UI_InfoType.ChattingUI, null);
	}
	private void TouchOpBtn()
	{
		if (TutoManager.instance.IsPlay)
		{
			return;
		}
		UIManager.instance.addUIMenu(UI_InfoType.OptionSetting_Window, null);
	}
	private void TouchPostBtn()
	{
		if (TutoManager.instance.IsPlay && TutoManager.instance.TutoKey != "post_reward")
		{
			return;
		}
		UIManager.instance.addUIMenu(UI_InfoType.Post_Main, null);
	}
}
