/*
 * Starts the speed-hack and obscured-type cheating detectors when the component starts; either
 * detection sets its public flag and queues a notice popup, and closing that popup quits the
 * application.
 */
using UnityEngine;

public class AntiCheatMain : MonoBehaviour
{
    /// <summary>
    /// hacker info
    /// </summary>
    [HideInInspector]
    public bool speedHackDetected = false;
    [HideInInspector]
    public bool obscuredTypeCheatDetected = false;



	void Start ()
	{
        CodeStage.AntiCheat.Detectors.SpeedHackDetector.StartDetection(OnSpeedHackDetected);
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);

        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.Instance.autoDispose = true;
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.Instance.keepAlive = true;
    }

    private void OnSpeedHackDetected()
    {
        speedHackDetected = true;
        makeHackPop();
    }
    private void OnObscuredTypeCheatingDetected()
    {
        obscuredTypeCheatDetected = true;
        makeHackPop();
    }

    private void makeHackPop()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[41], hackPopResult));        
    }

    /// <summary>
    /// The result and payload are ignored, so any way the popup ends leads to Application.Quit.
    /// </summary>
    private void hackPopResult(PopResult _res, object _o)
    {
        Application.Quit();
    }

}
