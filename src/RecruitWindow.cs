/*
 * Shows the players asking to join the guild. Initialize requests the list from the server, and
 * the reply makes one row per entry, lays the rows out and clears the guild's new-request flag.
 * Rows report their own removal through ListItemDelete, which lays the list out again. The exit
 * button releases the row assets, destroys the window and brings the previous UI back.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecruitWindow : MonoBehaviour {

	const float START_Y = 175f;
	const float TERM = 113f;

	public Transform m_ListTr;
	public tk2dUIScrollableArea m_Scroll;

	public TextMesh m_NullText;

	public tk2dUIItem m_OutBtn;

	List<RecruitListItem> m_RecruitList = new List<RecruitListItem>();

	void Start(){
		m_OutBtn.OnClick += OutBtn;
	}

	public void Initialize(){
		NetManager.instance.SendGuildRecruitList (UserMain.instance.GuildIdx, RecruitListReceive);
	}

	void RecruitListReceive(Dictionary<string, object> data){
		// Each element of the decoded Data list is itself a list, which is passed whole to one
		// row.
		List<object> dataList = (List<object>)JsonDecode.toDic (JsonKey.GudAppUserLst, data) [JsonKey.Data];
		for (int i = 0; i < dataList.Count; i++) {
			make_RecruitListItem((List<object>)dataList[i], i);
		}
		set_RecruitList ();
		GuildManager.instance.isNewRequest = false;
	}

	void make_RecruitListItem(List<object> data, int _idx){
		GameObject gm = Instantiate( Resources.Load("UI_RH/ListItem/RecruitListItem")) as GameObject;
		RecruitListItem Item = gm.GetComponent<RecruitListItem> ();
		Item.transform.parent = m_ListTr;
		Item.set_ListItem (data, ListItemDelete);
		m_RecruitList.Add (Item);
	}

	/// <summary>
	/// Positions are recomputed from list order, so after a removal every later row moves up by
	/// 113.
	/// </summary>
	void set_RecruitList(){
		for (int i = 0; i < m_RecruitList.Count; i++) {
			m_RecruitList[i].transform.localPosition = get_Position(i);
		}
		m_Scroll.ContentLength = m_RecruitList.Count * TERM;
		Debug.Log ("Count ?! : " + m_RecruitList.Count);
		// The empty-list text is visible only when there are no rows.
		m_NullText.gameObject.SetActive (m_RecruitList.Count == 0);
		m_NullText.text = TextData.GuildUIText [19];
	}

	Vector3 get_Position(int _idx){
		float y = START_Y - (TERM * _idx);
		return new Vector3 (0f, y, 0f);
	}

	void ListItemDelete(long _userID){
		// Only the first row with a matching userID is removed, and the layout is redone even when
		// no row matches.
		for (int i = 0; i < m_RecruitList.Count; i++) {
			if(m_RecruitList[i].userID == _userID){
				Destroy(m_RecruitList [i].gameObject);
				m_RecruitList.Remove(m_RecruitList[i]);
				break;
			}
		}
		set_RecruitList ();
	}

	void OutBtn(){
		for (int i = 0; i < m_RecruitList.Count; i++) {
			m_RecruitList [i].Release_Asset ();
		}
		Destroy (gameObject);
		UIManager.instance.BringIn_UI ();
	}
}
