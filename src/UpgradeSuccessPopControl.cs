/*
 * Popup shown after an equipment upgrade. It displays the next-tier item, found through
 * GameData.SelectedEquip.table.nextTableID, and its stats beside the old values. Options with a
 * stat type and a positive value are packed into the first display slots in order.
 */
using UnityEngine;

public class UpgradeSuccessPopControl : PopupControl
{
	#region Variable Declaration
	public Transform m_EquipTr;
	public GameObject m_Equipment_Prefab;
	Equipment_IconObj m_EquipIcon;
	public TextMesh m_EquipName;

	public GameObject[] m_aOption;
	public TextMesh[] m_aOptionName;
	public TextMesh[] m_aBeforeValue;
	public TextMesh[] m_aAfterValue;

	public tk2dUIItem m_Btn_OK;
	#endregion

	#region Initialize & Release
	public override void Release()
	{
		base.Release();
		
		if( m_EquipIcon != null ) m_EquipIcon.Release();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		m_Btn_OK.OnClick += TouchOkButton;

		// Registers the OK button with TutoManager under 69, with position changes turned off.
		TutoManager.instance.BtnAdd( 69 , m_Btn_OK.gameObject ).SetPosChangeFlag( false );

		EquipmentTableData prevData = GameData.SelectedEquip.table;
		EquipmentTableData currData = TableDataManager.instance.get_EquipmentTableData( GameData.SelectedEquip.table.nextTableID );

		m_EquipName.text = currData.name;

		GameObject EquipObject = (GameObject)Instantiate( m_Equipment_Prefab );
		Transform objTr = EquipObject.transform;
		objTr.parent = m_EquipTr;
		objTr.localScale = Vector3.one;
		objTr.localPosition = new Vector3( 0f, 0f, -10f );

		m_EquipIcon = EquipObject.GetComponent<Equipment_IconObj>();
		m_EquipIcon.set_EquipData( currData, 0, 1f, null, false, false );

		int curIndex = 0;

		for( int i = 0 ; i < currData.aOption.Length ; ++i )
		{
			// Slot i is hidden before slot curIndex is shown, and curIndex never exceeds i. A slot
			// already filled is therefore never hidden again, and slots after the last filled one
			// stay hidden.
			m_aOption[i].SetActive( false );

			if( currData.aOption[i].statType != StatType.None && currData.aOption[i].statNum > 0 )
			{
				m_aOption[curIndex].SetActive( true );

				m_aOptionName[curIndex].text = TextData.StatTypeText[ (int)currData.aOption[i].statType ];
				// The old value is shown only when the same option slot held the same stat type
				// before. Otherwise the before text is left as it was.
				if( currData.aOption[i].statType == prevData.aOption[i].statType )
					m_aBeforeValue[curIndex].text = prevData.aOption[i].statNum.ToString();

				m_aAfterValue[curIndex].text = currData.aOption[i].statNum.ToString();


				curIndex++;
			}
		}
		BringIn();
	}

	#endregion
}
