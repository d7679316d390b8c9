/*
 * Bonus row in the sweep result list; it only supplies its 210 height.
 */
using UnityEngine;

public class SweepClearListItem : MonoBehaviour 
{
	#region 멤버변수.	
	float m_fListItemHei = 210.0f;
	public float listItemHei
	{
		get { return m_fListItemHei; }
		set { m_fListItemHei = value; }
	}
	#endregion //멤버변수..

}
