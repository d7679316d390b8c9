/*
 * Draws the floor progress gauge from ElbaManager's current floor on a 30-floor scale: the bar
 * height, a marker every ten floors and a flag position.
 */
using UnityEngine;

public class ElbaUIFloorGage : MonoBehaviour
{
	public Transform FlagObj = null;
	public GameObject[] FloorRedPointLst = null;
	public tk2dSlicedSprite Gage = null;

//====================================================================================================
// MonoBehaviour Function.
//====================================================================================================
	void Start ()
    {
	
	}
	
	void Update()
    {
	}

//====================================================================================================
// Logic.
//====================================================================================================
	public void SetFloorGage()
	{
		// The bar height is 450 times the current floor over 30; floor 12 gives 180.
		Gage.dimensions = new Vector2(7, 450 * (((float)ElbaManager.instance.currentFloor) / 30f));

		int floor = 0;
		for(int i = 0; i < FloorRedPointLst.Length; i++)
		{
			// Marker i turns on from floor 10*i, so the first marker is on for any floor of 0 or
			// more.
			FloorRedPointLst[i].SetActive(ElbaManager.instance.currentFloor >= floor);
			floor += 10;
		}

		// The flag is clamped to floor 30 and moves 15 units per floor, so floor 30 puts it at
		// 450, the full bar height.
		int limit_currentFloor = ElbaManager.instance.currentFloor > 30 ? 30 : ElbaManager.instance.currentFloor;
		FlagObj.localPosition = new Vector3(0, limit_currentFloor * 15f, 0);
	}
}
