/*
 * Row in a guild member contribution ranking. SetInfo reads a positional list of member values,
 * then draws the row. A member with no positive experience is shown as unranked. The detail button
 * asks the server for that member's contribution breakdown; the reply opens an experience popup
 * under the parent transform given to SetInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContributionRatioItem : MonoBehaviour
{
    private Transform parentTr;
    private int gldIdx;

    private int rank;
    private long userId;
    private int gldMemberIdx;
	private string nickName;
	private int heroIndex;
	private int heroLevel;
	private int teamLevel;
    private int levelExp;
    private int nThumbnailIDX;
	
	public tk2dTextMesh TxtRanking;
	public tk2dSprite IconRanking;
	public Transform UserPicTrans;
    private Unit_IconObj unitIcon;
	public TextMesh TxtLevel;
	public TextMesh TxtNickname;
    public TextMesh TxtGetExp;
	
	public tk2dUIItem BtnDetailInfo;
	// Use this for initialization
	void Start ()
	{
		BtnDetailInfo.OnClick += OnClick_DetailInfo;
	}
	
    public void SetInfo(int _gldIdx, List<object> _memberInfo, Transform _parentTr)
	{
        parentTr = _parentTr;
        gldIdx = _gldIdx;

        // The list must hold at least eight values in this order: rank, user id, member index,
        // nickname, hero index, hero level, team level, experience. Each read advances i by one.
        int i = 0;
        rank = System.Convert.ToInt32(_memberInfo[i++]);
        userId = System.Convert.ToInt64(_memberInfo[i++]);
		gldMemberIdx = System.Convert.ToInt32(_memberInfo[i++]);
		nickName = System.Convert.ToString(_memberInfo[i++]);
		heroIndex = System.Convert.ToInt32(_memberInfo[i++]);
		heroLevel = System.Convert.ToInt32(_memberInfo[i++]);
		teamLevel = System.Convert.ToInt32(_memberInfo[i++]);
        levelExp = System.Convert.ToInt32(_memberInfo[i++]);

        // A member who earned nothing is forced to rank 0, which SetUserInfo shows as
        // TextData.Minus instead of a number.
        if (levelExp <= 0)
        {
            rank = 0;
        }

        SetUserInfo();
	}

    public void SetUserInfo()
    { 
		// Ranks 1 to 3 use a sprite from CommonIcon at index 42 + rank (43, 44 or 45); every other
		// rank is shown as text.
		bool bTopRank = rank >= 1 && rank <= 3;
		
		TxtRanking.gameObject.SetActive(!bTopRank);
		IconRanking.gameObject.SetActive(bTopRank);

		if(bTopRank)
		{
			IconRanking.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + rank));
		}else
		{
			TxtRanking.text = rank == 0 ? TextData.Minus : rank.ToString();
			// Ranks of 10000 or more are drawn at 0.7 scale.
			TxtRanking.scale = rank < 10000 ? Vector3.one : Vector3.one * 0.7f;
		}

        GuildUserData guildData = GuildManager.instance.myGuildData.get_GuildUserData(userId);
        // The unit icon is built only when this user is found in the player's own guild data and
        // has a nonzero unit table id; otherwise the picture slot stays empty.
        if (guildData != null && guildData.guildUnitData.unitData != null && guildData.guildUnitData.unitData.unitTableID != 0)
        {
            unitIcon = UIManager.instance.MakeUnitIconObj(UserPicTrans, Vector3.zero);
            // The icon's collider is turned off so the icon itself takes no taps.
            unitIcon.collider.enabled = false;
            unitIcon.set_UnitData(guildData.guildUnitData.unitData);
            unitIcon.hide_Level(true);
            unitIcon.hide_Effect();
        }
		
		TxtLevel.text = teamLevel.ToString();
		TxtNickname.text = nickName;
        TxtGetExp.text = string.Format(TextData.GuildLvText[1], levelExp);
    }
	
	public void OnClick_DetailInfo()
	{
        NetManager.instance.Send_BldAclLvContributionView(gldIdx, gldMemberIdx, ReceiveBldAclLvcontributionView);
	}
	
	public void ReceiveBldAclLvcontributionView(System.Collections.Generic.Dictionary<string,object> _data)
	{
        // The popup is parented to parentTr at local z -1600 and receives the nickname plus the
        // experience list from the reply.
        GameObject obj = Instantiate(Resources.Load("UI_RH/GuildUI/UI_GuildUserExpGet")) as GameObject;
        UI_GuildExpGetMethod method = obj.GetComponent<UI_GuildExpGetMethod>();
        method.transform.parent = parentTr;
        method.transform.localPosition = new Vector3(0, 0, -1600);
        method.InitUserInfo(nickName, JsonDecode.toList(JsonKey.GudMemExp, _data));
	}
}
