/*
 * Sets the tribe sprite by putting the tribe type number into Tribe_{0}, giving names like
 * Tribe_2.
 */
using UnityEngine;

public class TribeIcon : MonoBehaviour
{
	public tk2dSprite m_TribeIcon;

	public static string m_sTribeIconName = "Tribe_{0}";

	public void set_TribeIcon(TribeType _type)
	{
		m_TribeIcon.SetSprite(TextData.FormatText(m_sTribeIconName, (int)_type));
	}
}
