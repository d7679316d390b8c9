/*
 * Plays a win or lose result: the image springs from zero to full scale over half a second, with a
 * matching one-shot effect and a sound.
 */
using UnityEngine;

public class RankBattle15ResultEffect : MonoBehaviour
{
    public tk2dSprite m_ResultImg;

    public void set_Result(bool _bWin)
    {
        m_ResultImg.transform.localScale = Vector3.zero;
        TransAni.Scale(m_ResultImg.gameObject).set(Vector3.one, 0.5f, TransType.spring);

        m_ResultImg.SetSprite(_bWin? TextData.WinTextImg : TextData.LoseTextImg);


        EffectManager.instance.addUIOneShotEffect(_bWin ? "crapshoot_00" : "crapshoot_01", transform, Vector3.zero);
        SoundManager.instance.playFxSound(SoundIndex.Start_Logo);
    }
}
