/*
 * Portrait icon for a backup unit: set_InGameBackupUnitIcon takes the table id, upgrade and attack
 * type from a controller, while set_EnterMonUnitIcon uses a raw table id and upgrade and leaves
 * the controller and job icon unchanged.
 */
using UnityEngine;

public class InGameBackupUnitIconObj : MonoBehaviour
{
	public InGameUnitIcon m_UnitIcon;
	public JobIcon 		m_JobIcon;

	private ComponentController m_pComponentCon;
	private int m_nTableID;

	public ComponentController con
	{
		get
		{
			return m_pComponentCon;
		}
	}

	public int tableID
	{
		get
		{
			return m_nTableID;
		}
		set
		{
			m_nTableID = value;
		}
	}

	private bool m_bMoveChange;
	public bool bMoveChange
	{
		get
		{
			return m_bMoveChange;
		}
		set
		{
			m_bMoveChange = value;
		}
	}

	public void Release()
	{
		m_UnitIcon.Release();
	}
	public void set_InGameBackupUnitIcon(ComponentController _unitCon)
	{
		m_pComponentCon = _unitCon;

		tableID = con.get_UnitTable().tableID;
		m_UnitIcon.set_UnitIcon(con.get_UnitTable().tableID, con.get_UnitData().upgradeNum);

		if (m_JobIcon != null)
		{
			m_JobIcon.set_JobIcon(con.get_UnitTable().attackType);
		}
	}

	public void set_EnterMonUnitIcon(int _tableID, int _upgradeNum)
	{
		tableID = _tableID;
		m_UnitIcon.set_UnitIcon(_tableID, _upgradeNum);
	}
}
