/*
 * Defines the tab panel interface that UI_Bro drives: Initialize, Release and Refresh, each empty
 * by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class BroUIBase : MonoBehaviour 
{
	protected bool	m_bInit	= false;
	protected List<BroData> m_MyBroDataList = new List<BroData>();

	public virtual void Initialize(){}
	public virtual void Release(){}
	public virtual void Refresh(){}
}
