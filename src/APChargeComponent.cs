/*
 * Stores a fraction of each reported damage amount as a charge and shows that charge on a
 * ChargeDmgEffect, which is created the first time damage is added. The charge is capped at
 * maxCharge, read back as an int by get_ApChargeDmg and zeroed by reset_ApChargeDmg. init and
 * destroy remove the effect object.
 */
using UnityEngine;

public class APChargeComponent : ComponentBase
{
    private float maxCharge = 1e8f;

    /// <summary>
    /// Used only to scale the effect's fill, so a charge of 50000 is shown as 0.25, while the
    /// stored charge can keep growing past this value up to maxCharge.
    /// </summary>
    private float viewMaxValue = 200000f;
    private ChargeDmgEffect m_ChargeDmgEffect;

    public APChargeComponent(ComponentController _con, float _nChargePer) : base(_con)
    {
        // The constructor argument is a percentage: 20 becomes 0.2, so add_ApChargeDmg(1000) then
        // adds 200 to nowCharge.
        chargePer = _nChargePer/ 100f;
        init();
    }

    public float nowCharge { get; private set; }
    public float chargePer { get; private set; }
        
    public override void add_ApChargeDmg(int _addDmg)
    {
        nowCharge += _addDmg * chargePer;

        // The cap is applied after each addition, so the charge never rests above maxCharge.
        if (nowCharge > maxCharge)
            nowCharge = maxCharge;

        // The effect object is made again only after init or destroy has cleared the field. It is
        // placed at the local origin of its parent, with unit scale.
        if (m_ChargeDmgEffect == null)
        {
            var _obj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.ChargeMagicDmg, controller, UnitEffPos.Bot);
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = Vector3.zero;
            m_ChargeDmgEffect = _obj.GetComponent<ChargeDmgEffect>();
        }
        refresh_ChargePer();
    }

    private void refresh_ChargePer()
    {
        if (m_ChargeDmgEffect != null) m_ChargeDmgEffect.set_Per(nowCharge / viewMaxValue);
    }

    public int get_ApChargeDmg()
    {
        // The fractional part is dropped, so a charge of 123.9 returns 123.
        return (int)nowCharge;
    }

    public void reset_ApChargeDmg()
    {
        nowCharge = 0;
        refresh_ChargePer();
    }

    public override void init()
    {
        comType = ComponentType.APChargeComponent;
        nowCharge = 0;
        
        if(m_ChargeDmgEffect != null)
        {
            GameObject.Destroy(m_ChargeDmgEffect.gameObject);
            m_ChargeDmgEffect = null;
        }

        refresh_ChargePer();
    }

    public override void destroy()
    {
        if (m_ChargeDmgEffect != null) GameObject.Destroy(m_ChargeDmgEffect.gameObject);
        m_ChargeDmgEffect = null;
        nowCharge = 0;
    }

    public override void InitRound()
    {

    }

    public override void Update()
    {

    }
}
