/*
 * Shows the player's profile and opens sub-windows that change the nickname, portrait and frame.
 * BringIn wires the buttons and requests the owned thumbnail list only on the first open, then
 * refreshValue redraws everything from UserMain on every open. The portrait and frame read on that
 * first open are kept, so backPopUp sends the user info only when either has changed.
 */
using UnityEngine;

/// <summary>
/// The player's profile (top bar's portrait): portrait, nickname, level, VIP level and party power,
/// with buttons to change the nickname, the portrait unit and the frame.
/// </summary>
public class User_InfoWindow : UIBase
{
	public Transform m_UserIconTr;
	public TextMesh m_NickText;
	public TextMesh m_LevelText;
	public TextMesh m_VIPText;
	public TextMesh m_PowerText;
	public tk2dUIItem m_NickBtn;
	public tk2dUIItem m_CharacterBtn;
	public tk2dUIItem m_FrameBtn;
	public tk2dUIItem m_BackBtn;

	User_IconObj m_UserIcon;
	/// <summary>
	/// Portrait and frame as read on the first BringIn; backPopUp compares the current values
	/// against these.
	/// </summary>
	int m_nRepMonIdx, m_nFrmIdx;

	public override void BringIn()
	{
		base.BringIn();
		// Guards the handler wiring so that repeated opens don't add a second handler to each
		// button and open every window twice.
		if (!m_bInit)
		{
			m_bInit = true;
			// The windows list the owned portraits and frames; the choice is saved when the profile closes.
			m_nRepMonIdx = UserMain.instance.RepMonIdx;
			m_nFrmIdx = UserMain.instance.FrmIdx;
			NetManager.instance.GetThumbnailList(receive_ThumbnailList);
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_NickBtn.OnClick += () => open_Window<ChangeNickName_Window>("UI_RH/ChangeNickName_Window");
			m_CharacterBtn.OnClick += () => open_Window<ChangeCharacter_Window>("UI_RH/ChangeCharacter_Window");
			m_FrameBtn.OnClick += () => open_Window<ChangeFrame_Window>("UI_RH/ChangeFrame_Window");
		}
		refreshValue();
	}

	public override void refreshValue()
	{
		UserMain user = UserMain.instance;
		// The icon object is made once and reused; later refreshes release it before it is set
		// again.
		if (m_UserIcon == null)
			m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
		else
			m_UserIcon.Release_Asset();
		m_UserIcon.set_UserIcon(user.RepMonIdx, user.FrmIdx);
		m_NickText.text = user.playerNickName;
		m_LevelText.text = user.playerLv.ToString();
		m_VIPText.text = user.VIPLv.ToString();
		m_PowerText.text = user.get_PartyPower(DungeonType.Normal).ToString();
	}

	void receive_ThumbnailList(System.Collections.Generic.Dictionary<string, object> _data)
	{
		UserMain.instance.setHaveThumbnailList(_data);
	}

	public override void backPopUp()
	{
		if (UserMain.instance.RepMonIdx != m_nRepMonIdx || UserMain.instance.FrmIdx != m_nFrmIdx)
			NetManager.instance.SendSetUserInfo();
		base.backPopUp();
	}

	void open_Window<T>(string _path) where T : UIBase
	{
		GameObject obj = Instantiate(Resources.Load(_path)) as GameObject;
		obj.transform.parent = transform;
		// The window is parented under this profile and pushed to z -100. If the prefab has no T
		// component, one is added, so addUIWindow always gets a T.
		obj.transform.localPosition = new Vector3(0f, 0f, -100f);
		T ui = obj.GetComponent<T>();
		UIManager.instance.addUIWindow(ui != null ? ui : obj.AddComponent<T>());
	}
}
