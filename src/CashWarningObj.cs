/*
 * Shows the cash warning only when the language is Korean, otherwise hiding itself. The terms
 * button is shown only when URLData.TermsUrl is set and contains "http", and it opens that URL.
 */
using UnityEngine;
using System;

public class CashWarningObj : MonoBehaviour {
	public TextLabel m_Warning;
	public tk2dUIItem m_DetailURLBtn;

	void Start()
	{
		if(Main.instance.supportLanguage == SupportLanguage.ko)
		{
			m_Warning.text = TextData.CashWarning;
			if(URLData.TermsUrl != null && URLData.TermsUrl.Contains("http"))
			{
				m_DetailURLBtn.OnClick += DetailBtn;
				m_DetailURLBtn.gameObject.SetActive(true);
			}
			else
			{
				m_DetailURLBtn.gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void DetailBtn()
	{
		Application.OpenURL(URLData.TermsUrl);
	}
}
