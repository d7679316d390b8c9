/*
 * Uses InGameUI unchanged; the override only calls the base initialization.
 */
using UnityEngine;

public class InGameRealRaidUI : InGameUI {
	
	public override void init_InGameUI()
	{
		base.init_InGameUI();	
	}
}
