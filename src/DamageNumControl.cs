/*
 * Shows one floating damage or heal number that pops, rises, fades and then hides itself. A setter
 * activates and places the object, calls Init to reset the timer and sorting, then picks scale,
 * colour and text and starts scale and move tweens whose length matches m_fEndTime. LateUpdate
 * keeps the number facing the main camera, fades the text, crit sprite and tribe arrow from
 * m_fAlphaStartTime on, and deactivates the object at m_fEndTime. The setters share m_OriColor,
 * m_AlphaColor, m_bCri and m_TribeDamageType with LateUpdate.
 */
using UnityEngine;

public class DamageNumControl : MonoBehaviour
{
	public tk2dTextMesh m_DamageTextMesh;
	public tk2dSprite m_CriSprite;
	public tk2dSprite m_TribeArrowImg;

    /// <summary>
    /// Min's negative y mirrors the arrow sprite vertically, while Add keeps it upright.
    /// </summary>
    Vector3 m_vTribeArrowAddScale = new Vector3(0.05f, 0.05f, 1);
    Vector3 m_vTribeArrowMinScale = new Vector3(0.05f, -0.05f, 1);

    /// <summary>
    /// The tribe arrow fades from plain white to this fully transparent white.
    /// </summary>
    Color m_cTribeArrowAlphaColor = new Color(1,1,1,0);


    #region 기존 데미지

    Transform cameraTransform;
    bool m_bRun;

    Vector3 m_pos;
    float m_fRunTime;

    Transform m_Trans;

    bool m_bInit;

    Vector3 movePos;
    Vector3 startPos;
    Color m_OriColor;
    Color m_AlphaColor;
    float m_fAlphaEffectValue;
    bool m_bCri;
    TribeDamageType m_TribeDamageType;

    /// <summary>
    /// Lifetime in seconds: LateUpdate hides the object once m_fRunTime reaches it, and it equals
    /// the length of the rise tween.
    /// </summary>
    private const float m_fEndTime = 0.5f;

    private const float m_fAlphaStartTime = 0.2f;

    private const float m_fFontScale = 1.2f;

    private const float m_fMoveWaitTime = 0f;

    /// <summary>
    /// The fade starts at m_fAlphaStartTime (0.2) and lasts 0.3, so it finishes exactly at
    /// m_fEndTime (0.5). This is also the length of the shrink-back scale tween.
    /// </summary>
    private const float m_fPunchTime = 0.3f;

    /// <summary>
    /// Resets the per-show timer and run flag. The camera and own transforms are cached only on the
    /// first call, so Camera.main must exist by then. Callers set the scale after this call,
    /// because it restores localScale to one.
    /// </summary>
    void Init()
    {
        if (!m_bInit)
        {
            cameraTransform = Camera.main.transform;
            m_Trans = transform;
            m_bInit = true;
        }

        // These orders are provisional: both public setters end by calling orderinLayer, which
        // replaces all three values.
        m_DamageTextMesh.SortingOrder = EffectManager.instance.EffectShowCount + 5;
        m_TribeArrowImg.SortingOrder = EffectManager.instance.EffectShowCount + 5;

        m_CriSprite.SortingOrder = EffectManager.instance.EffectShowCount + 5;

        m_Trans.localScale = Vector3.one;
        m_bRun = true;
        m_fRunTime = 0;
    }

	// Update is called once per frame
	void LateUpdate()
    {
        if (m_bRun == true)
        {
            // Copying the camera rotation each frame keeps the number facing the viewer.
            m_Trans.rotation = cameraTransform.rotation;

            m_fRunTime += Time.deltaTime;
            // In low mode the fade is skipped, and the number stays opaque until it is hidden.
            if (Main.instance.isLowModeOption == false)
            {
                if (m_fRunTime >= m_fAlphaStartTime)
                {
                    // Example: at m_fRunTime 0.35 the value is (0.35 - 0.2) / 0.3 = 0.5, so the
                    // colour is half transparent. Color.Lerp clamps values above 1.
                    m_fAlphaEffectValue = (m_fRunTime - m_fAlphaStartTime) / m_fPunchTime;

                    m_DamageTextMesh.color = Color.Lerp(m_OriColor, m_AlphaColor, m_fAlphaEffectValue);

                    if(m_bCri)
                        m_CriSprite.color = Color.Lerp(m_OriColor, m_AlphaColor, m_fAlphaEffectValue);

                    if(m_TribeDamageType != TribeDamageType.None)
                        m_TribeArrowImg.color = Color.Lerp(Color.white, m_cTribeArrowAlphaColor, m_fAlphaEffectValue);
                }
            }

            if (m_fRunTime >= m_fEndTime)
            {
                // Deactivating also stops LateUpdate, so the object idles until a setter activates
                // it again.
                gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Free company variant: the tribe arrow is always hidden, and the number is lifted 21 units
    /// with a random sideways jitter of up to 2 units before its punch and rise.
    /// </summary>
    public void set_FreeCompanyDamageNum(Vector3 _pos, bool _bCri, int _damage)
    {
        gameObject.SetActive(true);

        transform.localPosition = Vector3.zero;
        transform.position = _pos;

        m_TribeArrowImg.gameObject.SetActive(false);

        Init();

        this.m_bCri = _bCri;
        m_CriSprite.gameObject.SetActive(_bCri);
        if (_bCri)
        {
            m_Trans.localScale = DefineClass.gFreeCompanyCri;
        }
        else
        {
            m_Trans.localScale = DefineClass.gFreeCompnayNormal;
        }
        m_Trans.localScale *= m_fFontScale;

        m_OriColor = _bCri ? Color.red: DefineClass.gNormalDamageColor;
        m_AlphaColor = new Color(m_OriColor.r, m_OriColor.g, m_OriColor.b, 0);
        m_DamageTextMesh.color = m_OriColor;

        m_CriSprite.color = m_OriColor;

        m_DamageTextMesh.text = _damage.ToString();

        m_pos = m_Trans.position + new Vector3(0f, 21f, -1f);

        m_pos.x += Random.Range(-2f, 2f);

        m_Trans.position = m_pos;

        // Punches towards twice the current scale over 0.5 s, the same span as the rise and the
        // lifetime.
        PunchScale.Do(gameObject, m_Trans.localScale * 2f, 0.5f, 0f);

        TransAni.position(m_Trans.gameObject).@set(m_pos + DefineClass.gDamageUpPos, 0.5f, new EasingFunction(TransType.linear));

        orderinLayer(EffectManager.instance.orderInLayer);
    }

    /// <summary>
    /// Extra scale factor for numbers where _bUserDamage is false.
    /// </summary>
    static float monsterTextSacle = 1.1f;
    /// <summary>
    /// This overload places nothing itself and uses the object's current position, so callers must
    /// position and activate it first, as the overload below does.
    /// </summary>
    public void set_DamageNum(bool _bCri, int num, bool _bUserDamage, bool _bHeal, bool isRaidBoss, TribeDamageType _tribeDamageTyp)
    {
        Init();
        this.m_bCri = _bCri;
        m_CriSprite.gameObject.SetActive(_bCri);

        // Non-crit size steps with the value: 7 gets gUnder10_Scale, 55 gets gUnder100_Scale and
        // 500 keeps scale one. A crit ignores the value.
        if (_bCri)
        {
            m_Trans.localScale = DefineClass.gCri_Scale;
        }
        else if (num <= 10)
        {
            m_Trans.localScale = DefineClass.gUnder10_Scale;
        }
        else if (num <= 100)
        {
            m_Trans.localScale = DefineClass.gUnder100_Scale;
        }
        else
        {
            m_Trans.localScale = Vector3.one;
        }

        // Example: a non-crit 500 with _bUserDamage false on a raid boss ends at 1 × 1.1 × 1.5 ×
        // 1.2 = 1.98.
        if (!_bUserDamage)
        {
            m_Trans.localScale *= monsterTextSacle;
            if (isRaidBoss)
                m_Trans.localScale *= 1.5f;
        }

        m_Trans.localScale *= m_fFontScale;


        // Heal colour takes priority over both damage cases. In every branch m_AlphaColor keeps
        // the same RGB with zero alpha, so the fade changes only opacity.
        if (_bHeal)
        {
            m_OriColor = DefineClass.gHealColor;
            m_AlphaColor = new Color(DefineClass.gHealColor.r, DefineClass.gHealColor.g, DefineClass.gHealColor.b, 0);
            m_DamageTextMesh.color = DefineClass.gHealColor;

            m_CriSprite.color = DefineClass.gHealColor;
        }
        else if (!_bUserDamage)
        {
            m_OriColor = _bCri ? Color.red : DefineClass.gNormalDamageColor;
            m_AlphaColor = new Color(m_OriColor.r, m_OriColor.g, m_OriColor.b, 0);
            m_DamageTextMesh.color = m_OriColor;

            m_CriSprite.color = m_OriColor;
        }
        else
        {
            m_OriColor = Color.yellow;
            m_AlphaColor = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, 0);
            m_DamageTextMesh.color = Color.yellow;

            m_CriSprite.color = Color.yellow;
        }

        m_DamageTextMesh.text = num.ToString();


        m_TribeDamageType = _tribeDamageTyp;
        // The arrow shows for any type other than None; only Add and Min set a sprite and scale
        // here.
        m_TribeArrowImg.gameObject.SetActive(m_TribeDamageType != TribeDamageType.None);
        if (m_TribeDamageType != TribeDamageType.None)
        {
            m_TribeArrowImg.color = Color.white;
            if (m_TribeDamageType == TribeDamageType.Add)
            {
                m_TribeArrowImg.SetSprite(TextData.FormatText(TextData.CommonIcon, (int)ComUI.TribeDmg_Add));
                m_TribeArrowImg.scale = m_vTribeArrowAddScale;
            }
            else if (m_TribeDamageType == TribeDamageType.Min)
            {
                m_TribeArrowImg.SetSprite(TextData.FormatText(TextData.CommonIcon, (int)ComUI.TribeDmg_Min));
                m_TribeArrowImg.scale = m_vTribeArrowMinScale;
            }

            // Places the arrow left of the centred text. For an estimated width of 10 units, x =
            // -(10 / 2) - 2.5 = -7.5.
            m_TribeArrowImg.transform.localPosition = new Vector3(-(m_DamageTextMesh.GetEstimatedMeshBoundsForString(num.ToString()).size.x / 2) - 2.5f, 0, 0);
        }

        m_pos = m_Trans.position;

        Vector3 scale = m_Trans.localScale;
        // Both tweens use the same base scale: a quick 0.1 s pop to 2.2 times it, then, after a
        // 0.12 s delay, a m_fPunchTime shrink back to it.
        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, scale, scale * 2.2f, EZAnimation.linear, 0.1f, 0);
        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, m_Trans.localScale, scale * 1f, EZAnimation.linear, m_fPunchTime, 0.12f);

        // Rises by gDamageUpPos over 0.5 s, matching m_fEndTime.
        TransAni.position(m_Trans.gameObject).@set(m_pos + DefineClass.gDamageUpPos, 0.5f, new EasingFunction(TransType.linear));
        orderinLayer(EffectManager.instance.orderInLayer);
    }

    /// <summary>
    /// Gives the text, arrow and crit sprite one sorting order so they draw together.
    /// </summary>
    private void orderinLayer(int nOrderNum)
    {
        m_DamageTextMesh.SortingOrder = nOrderNum;
        m_TribeArrowImg.SortingOrder = nOrderNum;
        m_CriSprite.SortingOrder = nOrderNum;
    }

    /// <summary>
    /// Activates and places the object before calling the main setter, which reads the position.
    /// </summary>
    public void set_DamageNum(Vector3 pos, bool _bCri, int num, bool _bUserDamage, bool _bHeal, bool _isRaidBoss, TribeDamageType _tribeDamageType)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        set_DamageNum(_bCri, num, _bUserDamage, _bHeal, _isRaidBoss, _tribeDamageType);
    }
    #endregion
}
