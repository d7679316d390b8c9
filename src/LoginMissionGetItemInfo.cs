/*
 * Shows a popup with today's and tomorrow's mission reward icons, then runs an optional callback
 * and destroys itself when closed. Awake wires the close button to OnClick_Close. SetInfo stores
 * the callback, fills both labels, builds one icon under each anchor and sets the popup's depth.
 */
using UnityEngine;

public class LoginMissionGetItemInfo : MonoBehaviour {

	public Transform TodayItemIconTr;
	public TextLabel TxtTodayInfo;
	public Transform TomorrowItemIconTr;
	public TextLabel TxtTomorrowInfo;
	
	public tk2dUIItem CloseBtnObj; 
	/// <summary>
	/// Callback stored by SetInfo and run once on close; it may be null.
	/// </summary>
	Delegate_Void otherAutoGetItemDel;


	void Awake(){
		CloseBtnObj.OnClick += OnClick_Close;
	}

	public void SetInfo(GetItemData _getItemData, GetItemData _tomorrowItemData, float _z, Delegate_Void _del)
	{
		otherAutoGetItemDel = _del;

		TxtTodayInfo.text = TextData.ElbaText[4]; //오늘 미션 보상
		TxtTomorrowInfo.text = TextData.ElbaText[14]; //내일 미션 보상

		Item_IconObj todayItemIconObj = UIManager.instance.MakeItemIconObj(TodayItemIconTr, Vector3.zero);
		todayItemIconObj.transform.localScale = Vector3.one;
		todayItemIconObj.set_IconData(_getItemData.itemIconType, _getItemData.itemID);
		// The count is narrowed to int for display.
		todayItemIconObj.set_HaveNum((int)_getItemData.itemCount);

		Item_IconObj tomorrowItemIconObj = UIManager.instance.MakeItemIconObj(TomorrowItemIconTr, Vector3.zero);
		tomorrowItemIconObj.transform.localScale = Vector3.one;
		tomorrowItemIconObj.set_IconData(_tomorrowItemData.itemIconType, _tomorrowItemData.itemID);
		tomorrowItemIconObj.set_HaveNum((int)_tomorrowItemData.itemCount);

		// Only z changes, so the popup keeps its x and y placement and takes the depth supplied by
		// the caller.
		transform.position = new Vector3 (transform.position.x, transform.position.y, _z);


	}
	
	public void OnClick_Close()
	{
		// Guarded because SetInfo may have received no callback, or may never have been called.
		if(otherAutoGetItemDel != null)
			otherAutoGetItemDel();

		GameObject.Destroy(this.gameObject);
	}
}
