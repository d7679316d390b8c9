/*
 * Default no-op hooks for unit-screen panels; Check_BackKeyEvent returns true unless a subclass
 * overrides it.
 */
using UnityEngine;

public class UI_UnitMainBase : MonoBehaviour
{
	public UI_UnitMainBase ()
	{
	}
	
	public virtual void Initialize(Delegate_Void _refreshDel)
	{}
	
	public virtual void Release()
	{}
	
	public virtual void Refresh()
	{}
	
	public virtual bool Check_BackKeyEvent()
	{
		return true;
	}
	
	public virtual void set_UnitMainObj(GameObject _obj)
	{
	}
}
