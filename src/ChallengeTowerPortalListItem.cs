/*
 * Displays one challenge tower portal. SetData takes the concept data for its list index and
 * builds the reward icon, the mode sprite and a background that depends on difficulty and
 * completion. It keeps the callback that is passed in, and a click forwards the list index to that
 * callback unless the portal is already complete.
 */
using UnityEngine;

public class ChallengeTowerPortalListItem : MonoBehaviour {
	Delegate_Int onClickDel;
	int listIndex = 0;

	public tk2dSprite ImgPortalBg;
	public GameObject ImgComplete;
	public tk2dSprite ImgMode;
	public Transform RewardItemIconTr;

	public tk2dUIItem BtnPortal;

	/// <summary>
	/// Sprite names are formed from numbers; for example, a mode value of 2 gives "Challenge_2".
	/// </summary>
	string MODE_STR = "Challenge_{0}";
	string DIFFICULTY_STR = "Challenge_diff_{0}";

	void Awake()
	{
		BtnPortal.OnClick += OnClick_Portal;
	}

	public void SetData(int _listIndex, Delegate_Int _del)
	{
		listIndex = _listIndex;
		onClickDel = _del;

		ChallengeTowerConceptData data = ChallengeTowerManager.instance.GetConceptData(listIndex);

		Item_IconObj icon = UIManager.instance.MakeItemIconObj(RewardItemIconTr, Vector3.zero);
		icon.transform.localScale = Vector3.one;
		icon.set_IconData(MoneyType.EternityStone, data.RewardItemIndex);
		icon.set_HaveNum(data.RewardItemCnt);

		ImgMode.SetSprite(string.Format(MODE_STR, (int)data.Mode));

		ImgComplete.SetActive(ChallengeTowerManager.instance.IsComplete(_listIndex));
		if(ChallengeTowerManager.instance.IsComplete(_listIndex))
		{
			// A completed portal uses difficulty sprite 4 in place of its own difficulty.
			ImgPortalBg.SetSprite(string.Format(DIFFICULTY_STR, 4));
		}
		else
		{
			ImgPortalBg.SetSprite(string.Format(DIFFICULTY_STR, (int)data.Difficulty));
		}
	}

	// BtnPortal 클릭
	public void OnClick_Portal()
	{
		// A completed portal ignores clicks, so the callback is never invoked for it.
		if(ChallengeTowerManager.instance.IsComplete(listIndex) == true)
			return;

		if(onClickDel != null)
			onClickDel(listIndex);
	}
}
