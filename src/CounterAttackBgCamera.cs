/*
 * Drag-scrolls the counter-attack background horizontally. Awake converts the screen width to
 * reference units to find the right scroll limit and places the camera at the left limit. Update
 * starts a drag only on the CounterAttack screen with no popup, moves this object by each frame's
 * pointer delta, and clamps it between StartXPos and MaxXPos.
 */
using UnityEngine;

public class CounterAttackBgCamera : MonoBehaviour
{
	public tk2dCamera Tk2DCam;
	float StartXPos;
	bool isTouch;
	float touchStartPos;
	float touchMovePos;
	float m_fImgWid = 1500f;
	float m_fImgHei = 640f;
	float MaxXPos = 450f;
	float moveScale = 1f;
	Vector3 deltaPos = Vector3.zero;

	void Awake ()
	{
		float Width = Screen.width;
		
		float ratio = ( float )DefineClass.SCREEN_HEI / ( float )Screen.height;
		// E.g. a 2048x1536 screen with a reference height of 768 gives ratio 0.5 and Width 1024,
		// so MaxXPos = -512 + 1500 - 1024 = -36.
		Width = ratio * Screen.width;

		StartXPos = -512f;
		MaxXPos = StartXPos + m_fImgWid - Width;

		Tk2DCam.transform.localPosition = new Vector3(StartXPos, -m_fImgHei / 2f, -10f);
	}


	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {

			// 반격 화면이 아니거나 팝업이 있으면 return
         	if( UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.CounterAttack )	return;
			if(null != PopUpManager.instance.getLastPopUp())						return;

	        isTouch = true;
	        touchStartPos = Input.mousePosition.x;
		} 
        else if (Input.GetMouseButtonUp (0)) {
			isTouch = false;		
		}

		if (isTouch) {
			touchMovePos = Input.mousePosition.x;
			
			if(touchStartPos != touchMovePos){
				// Dragging left moves the view right; the start is reset each frame so only the
				// new movement is applied.
				deltaPos.x = ( touchStartPos - touchMovePos ) * moveScale;
				transform.localPosition += deltaPos;
				transform.localPosition = CheckMinMaxPos(transform.localPosition);
				touchStartPos = touchMovePos;
			}
		}		
	}
	Vector3 CheckMinMaxPos(Vector3 _pos)
	{   
        if (_pos.x < StartXPos )
		    _pos.x = StartXPos;
		else if (_pos.x > MaxXPos)
			_pos.x = MaxXPos;

		return _pos;
	}	
	
}
