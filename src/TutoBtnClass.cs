using UnityEngine;

/// <summary>
/// A button the tutorial points at (TutoManager.BtnAdd): the camera that draws it when that is not
/// the UI camera, whether the arrow follows it when it moves, and the arrow's offset from it.
/// The setters return the entry so calls chain.
/// </summary>
public class TutoBtnClass
{
	public GameObject Obj;
	public Camera UiCameara;
	public bool PosChangeFlag = true;
	public Vector3 ChangeArrowPos = Vector3.zero;

	public TutoBtnClass(GameObject _obj)
	{
		Obj = _obj;
	}

	public TutoBtnClass SetPosChangeFlag(bool _flag)
	{
		PosChangeFlag = _flag;
		return this;
	}

	public TutoBtnClass SetViewCamera(Camera _camera)
	{
		UiCameara = _camera;
		return this;
	}

	// A touch step passes the tutorial's touch on to the button it points at.
	public void TouchEvent()
	{
		tk2dUIItem item = Obj != null ? Obj.GetComponent<tk2dUIItem>() : null;
		if( item != null )	item.SimulateClick();
	}
}
