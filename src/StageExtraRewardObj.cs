using UnityEngine;

/// <summary>
/// Marker of a stage's unclaimed extra reward on the world map: the reward icon placed on the
/// side of the stage that the table names, shown only for a stage with an extra-reward row and
/// hidden once the reward is taken. A tap opens the world's extra rewards (StageExtraRewardPopup).
/// </summary>
public class StageExtraRewardObj : MonoBehaviour
{
	public Transform m_IconTr;
	public Item_IconObj m_ItemIcon;
	public tk2dUIItem m_Btn;

	const float IconGap = 60f;

	int m_nStageIndex;

	public void set_IconPos(int _stageIndex)
	{
		m_nStageIndex = _stageIndex;
		StageExtraRewardTable _table = TableDataManager.instance.get_StageExtraReward(_stageIndex);
		Vector3 _pos = new Vector3(0f, 0f, -5f);
		if (_table != null)
		{
			switch (_table.uiDir)
			{
				case ExtraRewardDir.Top: _pos.y = IconGap; break;
				case ExtraRewardDir.Right: _pos.x = IconGap; break;
				case ExtraRewardDir.Bottom: _pos.y = -IconGap; break;
				case ExtraRewardDir.Left: _pos.x = -IconGap; break;
			}
			if (m_ItemIcon != null)
			{
				m_ItemIcon.set_IconData(_table.moneyType, _table.itemIndex);
				m_ItemIcon.set_HaveNum(_table.itemCount);
			}
		}
		m_Btn.OnClick += TouchIcon;
		transform.localPosition = _pos;
		transform.localScale = Vector3.one;
		refresh_State();
	}

	public void refresh_State()
	{
		gameObject.SetActive(TableDataManager.instance.get_StageExtraReward(m_nStageIndex) != null && !UserMain.instance.get_StageExtraReward(m_nStageIndex));
	}

	void TouchIcon()
	{
		PopupData data = new PopupData(PopupType.Notice, string.Empty);
		data.set_Object(TableDataManager.instance.get_StageExtraReward(m_nStageIndex));
		PopUpManager.instance.addPopDialog(PopUpUI.StageExtraRewardPopup, data);
	}

	public void Release()
	{
		Destroy(gameObject);
	}
}
