/*
 * Shows one alchemy gacha result as a covered card that flips open. SetData stores the grade and
 * the callback, loads the hidden icon and picks the cover art and open effect by grade, and leaves
 * clicks off until SetClickEnabe(true) is called. Opening, by a click or by OnClick_AllOpen, turns
 * the card edge-on over 0.2 s and swaps the cover for the icon in OpenBack. It then turns back
 * over 0.2 s, and OpenEnd disables clicks, adds the gold effect for Legend or higher and calls the
 * stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyGachaItem : MonoBehaviour
{
    /// <summary>
    /// Set by SetData; it drives the cover art, the open effect index, both gold effects and the
    /// name text.
    /// </summary>
    private EquipmentGrade alchemyGrade;

    public GameObject OptionRotObj = null;
    public Item_IconObj ItemIconObj = null;

    public GameObject OpenCoverObj = null;

    public TextLabel TxtName = null;
    public List<GameObject> OpenEffList = new List<GameObject>();
    public tk2dUIItem BtnOpen = null;

    public BoxCollider BoxCollObj = null;

    public tk2dSprite ImgBg = null;
    public tk2dSprite ImgCover = null;

    public GameObject GoldOpenEffObj = null;
    public GameObject GoldOpenCoverEffObj = null;

    private Delegate_Void openDel = null;
    /// <summary>
    /// 0 for grades below Epic and 1 for Epic and up; it stays -1 until SetData runs, so SetData
    /// must come before any opening.
    /// </summary>
    private int openEffIdx = -1;

    private void Awake()
    {
        BtnOpen.OnClick += OnClick_Open;

        // OpenEffList needs at least two entries, one per effect index.
        OpenEffList[0].SetActive(false);
        OpenEffList[1].SetActive(false);

        GoldOpenEffObj.SetActive(false);
    }

    public void SetData( AlchemyData _alchemyData, Delegate_Void _openDel )
    {
        openDel = _openDel;

        alchemyGrade = _alchemyData.Grade;

        ItemIconObj.set_IconData( MoneyType.Alchemy, _alchemyData.Index, null, -1, false );
        ItemIconObj.hide_HaveNum( true );
        ItemIconObj.GlowEffectOn( false );
        ItemIconObj.IsAlchemyPopupInfoView = true;
        ItemIconObj.gameObject.SetActive(false);

        OpenCoverObj.SetActive(true);

        GoldOpenCoverEffObj.SetActive( alchemyGrade >= EquipmentGrade.Legend ? true : false );

        if ( alchemyGrade < EquipmentGrade.Epic )
        {
            ImgBg.SetSprite( "Gachya_09_1" );
            ImgCover.SetSprite("Gachya_09");

            openEffIdx = 0;
        }
        else
        {
            ImgBg.SetSprite("Gachya_10_1");
            ImgCover.SetSprite("Gachya_10");

            openEffIdx = 1;
        }

        SetClickEnabe(false);
    }

    public void SetClickEnabe( bool _enable )
    {
        BoxCollObj.enabled = _enable;
    }

    public void OnClick_AllOpen()
    {
        // The cover is hidden only in OpenBack, so a card that has opened ignores later open
        // requests.
        if (OpenCoverObj.activeSelf == true)
        {
            AnimateRotationEuler.Do(OptionRotObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 0, 0), new Vector3(0, 90, 0), EZAnimation.linear, 0.2f, 0, null, OpenBack);
            SetOpenEff();
        }
    }

    public void OnClick_Open()
    {
        if (OpenCoverObj.activeSelf == true)
        {
            SoundManager.instance.playFxSound(SoundIndex.Gacha_result);

            AnimateRotationEuler.Do(OptionRotObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 0, 0), new Vector3(0, 90, 0), EZAnimation.linear, 0.2f, 0, null, OpenBack);
            SetOpenEff();
        }
    }

    private void OpenBack(EZAnimation _ani)
    {
        ItemIconObj.gameObject.SetActive(true);
        OpenCoverObj.SetActive(false);

        AnimateRotationEuler.Do(OptionRotObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 90, 0), new Vector3(0, 0, 0), EZAnimation.linear, 0.2f, 0, null, OpenEnd);
    }

    private void OpenEnd(EZAnimation _ani)
    {
        SetClickEnabe(false);

        if (alchemyGrade >= EquipmentGrade.Legend)
        {
            GoldOpenEffObj.SetActive(true);
        }

        if (openDel != null)
        {
            openDel();
        }
    }

    private void SetOpenEff()
    {
        // Grades count from 1, so grade 1 reads AlchemyUIText[0].
        TxtName.text = TextData.AlchemyUIText[(int)(alchemyGrade - 1)];

        GoldOpenCoverEffObj.SetActive(false);

        OpenEffList[openEffIdx].SetActive(true);

        // Invoke finds the method by its name, so renaming OpenEffEnd would stop the effect from
        // being turned off after 1 s.
        Invoke("OpenEffEnd", 1f);
    }

    private void OpenEffEnd()
    {
        OpenEffList[openEffIdx].SetActive(false);
    }
}
