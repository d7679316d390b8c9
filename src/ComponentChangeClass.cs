/*
 * Records one pending change to a component: the change kind plus the component's type, unique ID
 * and reference, copied at construction.
 */
using UnityEngine;

public class ComponentChangeClass
{
	public ComponentChangeClass(ComponentChangeType _type, ComponentBase _pCom)
	{
		changeType		= _type;
		componentType	= _pCom.comType;
		uniqueID		= _pCom.uniqueID;
		comBase			= _pCom;
	}

	public ComponentChangeType changeType
	{
		get; set;
	}

	public ComponentType componentType
	{
		get; set;
	}

	public int uniqueID
	{
		get; set;
	}

	public ComponentBase comBase
	{
		get; set;
	}
}
