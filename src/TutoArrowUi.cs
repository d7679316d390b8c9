using UnityEngine;

/// <summary>
/// The tutorial arrow: DataSetting puts it over the button of the step (TutoData.TouchIndex) and
/// it follows that button while the step lasts unless the button's PosChangeFlag is off.
/// </summary>
public class TutoArrowUi : MonoBehaviour
{
	public Vector3 m_Offset = new Vector3(0f, 60f, -50f);

	TutoBtnClass m_Target;

	public void DataSetting(TutoData _tuto)
	{
		TutoManager.instance.TutoObject.TryGetValue(_tuto.TouchIndex, out m_Target);
		follow();
	}

	void LateUpdate()
	{
		if (m_Target != null && m_Target.PosChangeFlag)
			follow();
	}

	void follow()
	{
		if (m_Target == null || m_Target.Obj == null)
			return;
		transform.position = m_Target.Obj.transform.position + ((m_Target.ChangeArrowPos != Vector3.zero) ? m_Target.ChangeArrowPos : m_Offset);
	}
}
