/*
 * Holds a timed event condition read from five columns: condition type, index, value, start time
 * and end time. Chk_EventTime compares the times against TimeManager's current time.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class SysOpConEvtData
{
	public ConType conTp;
	public int conIdx;
	public int conVal;
	public System.DateTime Event_STime;
	public System.DateTime Event_ETime;

	public SysOpConEvtData( List<object> _lstData )
	{
		int i = 0;
		conTp = (ConType)System.Convert.ToInt32(_lstData[i++]);
		conIdx = System.Convert.ToInt32(_lstData[i++]);
		conVal = System.Convert.ToInt32(_lstData[i++]);
		Event_STime = System.Convert.ToDateTime(_lstData[i++]);
		Event_ETime = System.Convert.ToDateTime(_lstData[i++]);
	}

	public bool Chk_EventTime()
	{
		// Both comparisons are strict, so the exact start or end moment counts as outside the
		// event.
		return ( TimeManager.instance.Now < Event_ETime && TimeManager.instance.Now > Event_STime);
	}

	public int get_SkinMonIdx()
	{
		// The low 4 bits are dropped, so a conIdx of 53 gives 3.
		return conIdx >> 4;
	}
}
