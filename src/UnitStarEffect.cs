/*
 * Shows a unit's star rating either as a row of lit stars or as a single ground marker.
 */
using UnityEngine;

public class UnitStarEffUI : MonoBehaviour 
{
    public GameObject[] Star;
    public Transform m_StarTrans;
    Vector3 m_starPos;

    /// <summary>
    /// Lights the first _star stars and shifts the row left by 15 for each star after the first.
    /// For example, 3 stars give x = -30, while 0 or 1 star gives x = 0.
    /// </summary>
    public void SetStar(int _star)
    {
        for (int i = 0; i < Star.Length; i++)
        {
            if (Star[i] != null)
            {
                Star[i].SetActive(i < _star);
            }
        }

        
        if (m_StarTrans != null)
        {
            m_starPos.x = 0;
            _star--;
            if (_star > 0)
            {
                m_starPos.x = (-15) * _star;
            }
            m_StarTrans.localPosition = m_starPos;
        }
    }

}

public class UnitStarGroundEffect : MonoBehaviour
{
    public GameObject[] Star;

    /// <summary>
    /// Only the star at index _star - 1 is active, so 0 or an out-of-range count hides them all.
    /// </summary>
    public void SetStar(int _star)
    {
        for (int i = 0; i < Star.Length; i++)
        {
            if (Star[i] != null)
            {
                Star[i].SetActive(i == (_star - 1));
            }
        }        
    }
}
