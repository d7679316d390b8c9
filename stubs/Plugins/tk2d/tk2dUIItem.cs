// Stand-in for 2D Toolkit (tk2d): tk2dUIItem, a touchable item raising down/up/click/release events.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
	public Vector2 deltaPosition;
	public TouchPhase phase;

	public tk2dUITouch(TouchPhase phase, Vector2 position)
	{
		this.phase = phase;
		this.position = position;
		deltaPosition = Vector2.zero;
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;
	// A prefab's item can name a method that a click sends to a target object (prefab content).
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	bool isPressed;
	tk2dUITouch touch;

	public tk2dUITouch Touch { get { return touch; } }

	bool Touchable
	{
		get { return tk2dUIManager.Instance.InputEnabled && enabled && gameObject.activeInHierarchy; }
	}

	// A press at the given screen position: OnDown, then OnDownUIItem.
	public bool SimulateDown(Vector2 position)
	{
		if (!Touchable) return false;
		isPressed = true;
		touch = new tk2dUITouch(TouchPhase.Began, position);
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		return true;
	}


	// The finger lifts: over the item this is up and click, then release in every case.
	public void SimulateRelease(bool overItem = true)
	{
		if (!isPressed) return;
		isPressed = false;
		touch = new tk2dUITouch(TouchPhase.Ended, touch.position);
		if (overItem && Touchable)
		{
			if (OnUp != null) OnUp();
			if (OnUpUIItem != null) OnUpUIItem(this);
			if (OnClick != null) OnClick();
			if (OnClickUIItem != null) OnClickUIItem(this);
			if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0) sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
		}
		if (OnRelease != null) OnRelease();
		if (OnReleaseUIItem != null) OnReleaseUIItem(this);
	}

	// One tap: down, up, click, release; refused while input is off or the item is inactive.
	public bool SimulateClick()
	{
		if (!SimulateDown(touch.position)) return false;
		SimulateRelease(true);
		return true;
	}
}
