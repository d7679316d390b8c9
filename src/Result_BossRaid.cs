/*
 * Guild raid result screen that, on its first BringIn only, computes this battle's damage to the
 * boss, shows damage, play time and reward, decides clear or fail against the raid's running
 * total, and sends the result to the server. The boss icon loads asynchronously and is shown by
 * imageLoadComDel; the server reply updates the black coin count and the guild raid result. OK and
 * back both end the battle, and backPopUp frees the loaded icon collection.
 */
using UnityEngine;

public class Result_BossRaid : UIBase
{
    public tk2dTextMesh totalDmgText;
    public tk2dTextMesh playTimeText;
    public tk2dTextMesh getRewardNum;

    public tk2dUIItem m_btnOk;

    public Transform m_bossIconTrans;
    public tk2dSprite m_bossIcon;


    /// <summary>
    /// Boss icon position used only when the raid is cleared.
    /// </summary>
    Vector3 clearIconPos = new Vector3(96.0f, 63.0f, 0.0f);

    public GameObject m_clearInfoObj;
    public GameObject m_failInfoObj;

    public TextLabel clearMsgText;

    public TextMesh m_bossNameTxt;
    public tk2dUIProgressBar m_bossProcessBar;
    public tk2dTextMesh m_bossProcessText;

    // 이미지 아이콘 이름
    private string m_sImgName;

    /// <summary>
    /// Sprite id for the boss icon, kept so the asynchronous load callback can select the sprite.
    /// </summary>
    private int iconSpriteID;

    private GuildRaidData m_pRaidData;

    public tk2dUIItem m_BtnDamageInfo;

    public override bool Check_BackKeyEvent()
    {
        TouchOkBtn();

        return false;
    }

    public override void BringIn()
    {
        base.BringIn();

        if (!m_bInit)
        {
            m_btnOk.OnClick += TouchOkBtn;

            m_BtnDamageInfo.OnClick += TouchDamageInfo;
            m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);

            m_pRaidData = GuildManager.instance.guildRaidData;

            // Damage shown is the boss's starting HP minus its current HP, so 50000 down to 38000
            // shows 12000.
            totalDmgText.text = (DefineClass.RaidBossHp - (int)BattleManager.instance.m_pRaidBossCon.get_UnitData(StatType.Hp)).ToString();


            // Seconds are the raid time limit minus roundPlayTime, split into two-digit minutes
            // and seconds: 180 minus 55 gives 125, shown as 02 and 05.
            int _playSecond = (int)((float)DefineClass.MAX_RaidBATTLETIME - BattleManager.instance.roundPlayTime);

            playTimeText.text = string.Format(TextData.StatInfoText[12],
                                                UtilMain.NumFrontAddZero(2, _playSecond / 60),
                                                UtilMain.NumFrontAddZero(2, _playSecond % 60));
            getRewardNum.text = UtilMain.NumFrontAddZero(2, m_pRaidData.raidTable.RwdBlcCo);

            m_bossIcon.gameObject.SetActive(false);

            // Asset id divided by 10 gives the sprite id, and ids above 121 load from Unit_2,
            // others from Unit_1.
            iconSpriteID = m_pRaidData.unitTable.assetID / 10;
            MoneyType _type = (iconSpriteID > 121) ? MoneyType.Unit_2 : MoneyType.Unit_1;
            m_sImgName = AssetManager.instance.LoadSpriteCollection(_type, imageLoadComDel);

            int dmg = DefineClass.RaidBossHp - (int)BattleManager.instance.m_pRaidBossCon.get_UnitData(StatType.Hp);

            // 보스 처치 성공?
            bool clear = (m_pRaidData.BossHp <= (m_pRaidData.TotalDmg + dmg));

            m_clearInfoObj.SetActive(clear);
            m_failInfoObj.SetActive(!clear);

            if (clear == true)
            {
                m_bossIconTrans.localPosition = clearIconPos;
                clearMsgText.text = TextData.GuildUIText[34];
            }
            else
            {
                m_bossNameTxt.text = TextData.FormatText(TextData.GuildUIText[83], TableDataManager.instance.get_StageTableData(GameData.SelectStage.stageIndex).stageName);

                // Fill ratio of damage dealt to boss HP; the remaining HP below is clamped so it
                // never shows a negative number.
                m_bossProcessBar.Value = (float)((float)(m_pRaidData.TotalDmg + dmg)) / (float)m_pRaidData.BossHp;
                m_bossProcessText.text = ((m_pRaidData.TotalDmg + dmg) > m_pRaidData.BossHp ? 0 : m_pRaidData.BossHp - (m_pRaidData.TotalDmg + dmg)).ToString();
            }

            // One party member is picked at random, and its unit id and check data are sent along
            // with the damage.
            int rndPartyNum = Random.Range(0, GameData.battlePartyList.Count);
            NetManager.instance.Send_GuildRaidEnd(m_pRaidData.OpenStgIdx, dmg, UserMain.instance.get_UnitData(GameData.battlePartyList[rndPartyNum]).unitTableID, UserMain.instance.get_UnitData(GameData.battlePartyList[rndPartyNum]).get_CheckData(), reciveRaidResultDel);

            m_bInit = true;
        }
    }

    void reciveRaidResultDel(System.Collections.Generic.Dictionary<string, object> _pData)
    {
        // 서버에서 증가된 재화 정보로 BlkCo (검은 코인)
        UserMain.instance.updateSeverPoint(MoneyType.BlkCo, System.Convert.ToInt32(JsonDecode.toInt(JsonKey.BlkCo, _pData)));

        // This uses DefineClass.RaidBossHp as the base, the same as the on-screen damage.
        var damage = ((int)DefineClass.RaidBossHp - (int)BattleManager.instance.m_pRaidBossCon.get_UnitData(StatType.Hp));
        // The damage is computed again here from the boss's current HP, with the same formula as
        // the on-screen value.
        GuildManager.instance.set_GuildRaidResult(damage, _pData);

        SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
    }

    void imageLoadComDel(string _imgName)
    {
        m_bossIcon.gameObject.SetActive(true);

        AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, iconSpriteID.ToString());
    }

    void TouchOkBtn()
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);
    }

    public override void backPopUp()
    {
        base.backPopUp();

        // The name is nulled after release so a second backPopUp does not release it again.
        if (!string.IsNullOrEmpty(m_sImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
            m_sImgName = null;
        }
    }

    void TouchDamageInfo()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingPopUp, null);
    }
}
