/*
 * A popup that shows the popup data's subtext and sends an OK result by itself about two seconds
 * after opening, timed with TimeManager's clock.
 */
using System;
using UnityEngine;

public class ThreeBattleOverTimePop : PopupControl
{
    DateTime PopupTime;
    public TextLabel infoText;

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        transform.localPosition = new Vector3(0, 0, -3950);

        PopupTime = TimeManager.instance.Now;
        infoText.text = m_pPopupData.subtext;
        BringIn();
    }

    void Update()
    {
        // Checked every frame. TimeSpan.Seconds is only the whole-seconds part of the span, which
        // reaches 2 once two full seconds have passed.
        if ( (TimeManager.instance.Now - PopupTime).Seconds >= 2f)
            sendPopResult(PopResult.OK , null);
    }
}
