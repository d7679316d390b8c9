/*
 * Shows the server world boss result screen. On the first BringIn it works out this round's damage
 * and play time and starts an async load of the boss sprite. It fills the boss progress bar from
 * the manager's known damage plus this round's, then sends each player hero's damage to the
 * server. If the reply marks the player as last attacker, a reward popup shows the gained amount
 * before the item count is updated. backPopUp releases the loaded sprite collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Result_ServerWorldBoss : UIBase
{
    public tk2dTextMesh totalDmgText;	//보스에게 준 총 데미지
    public tk2dTextMesh playTimeText;
    public tk2dTextMesh getRewardNum;	//획득 보상량

    public tk2dUIItem m_btnOk;
    public Transform m_bossIconTrans;
    public tk2dSprite m_bossIcon;
    public GameObject m_bossHpObj;

    public TextLabel clearMsgText;	//보스 처치 여부
    public TextMesh m_bossNameTxt;
    public tk2dUIProgressBar m_bossProcessBar;
    public tk2dTextMesh m_bossProcessText;
    string m_sImgName;
    int iconSpriteID;
    private ServerWorldBossManager worldBossManager;

    private Vector3 clearIconPos = new Vector3(96, 63, 0);

    public tk2dUIItem m_BtnDamageInfo;

    public override bool Check_BackKeyEvent()
    {
        TouchOkBtn();
        return false;
    }

    public override void BringIn()
    {
        base.BringIn();
        // The manager reference is refreshed on every BringIn, before the init guard.
        worldBossManager = ServerWorldBossManager.instance;

        if (m_bInit == false)
        {
            m_btnOk.OnClick += TouchOkBtn;
            m_BtnDamageInfo.OnClick += TouchDamageInfo;
            m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);
            // Damage this round is the boss's starting HP constant minus its remaining HP.
            totalDmgText.text = (DefineClass.RaidBossHp - BattleManager.instance.m_pRaidBossCon.get_UnitHpInt()).ToString();

            // Seconds played are the max battle time minus roundPlayTime, truncated to int, then
            // shown as two-digit minutes and seconds; e.g. 125 gives 02 and 05.
            int playTime = (int)(DefineClass.MAX_SERVER_WORLD_BOSS_BATTLETIME - BattleManager.instance.roundPlayTime);
            playTimeText.text = string.Format(TextData.StatInfoText[12], UtilMain.NumFrontAddZero(2, playTime / 60), UtilMain.NumFrontAddZero(2, playTime % 60));

            m_bossIcon.gameObject.SetActive(false);
            // The sprite id is the boss's assetID divided by 10; ids above 121 load from the
            // Unit_2 collection, others from Unit_1.
            iconSpriteID = TableDataManager.instance.get_UnitTable(worldBossManager.MonIndex).assetID / 10;
            MoneyType type = iconSpriteID > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;
            // The icon stays hidden until imageLoadComDel runs; the returned name is kept so
            // backPopUp can release the asset.
            m_sImgName = AssetManager.instance.LoadSpriteCollection(type, imageLoadComDel);


            int totalDamage = DefineClass.RaidBossHp - BattleManager.instance.m_pRaidBossCon.get_UnitHpInt();
            m_bossHpObj.SetActive(true);

            m_bossNameTxt.text = TextData.FormatText(TextData.GuildUIText[83], TableDataManager.instance.get_StageTableData(worldBossManager.StageIndex).stageName);
            uint bossDamage = worldBossManager.BossDamage;
            uint worldBossHp = worldBossManager.WorldBossHp;
            // Fill is the prior server damage plus this round's, over total HP; e.g. 8000 + 1000
            // of 10000 gives 0.9 and the text shows 1000 remaining.
            m_bossProcessBar.Value = (bossDamage + totalDamage) / (float)(worldBossHp);
            // Remaining HP text is clamped at 0 when the combined damage exceeds the boss HP.
            m_bossProcessText.text = ((bossDamage + totalDamage) > worldBossHp ? 0 : worldBossHp - (bossDamage + totalDamage)).ToString();

            int ranCnt = UnityEngine.Random.Range(0, GameData.battlePartyList.Count);
            List<int[]> rmdData = new List<int[]>();
            for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
            {
                // Only player-owned heroes that are neither towers nor the raid boss are reported,
                // each as [tableID, damageMeter truncated to int].
                if (!UnitManager.instance.heroUnitList[i].isTowerUnit && !UnitManager.instance.heroUnitList[i].isRaidBoss && UnitManager.instance.heroUnitList[i].unitOwnerType == UNIT_OWNER.Player)
                {
                    int[] array = new int[] { UnitManager.instance.heroUnitList[i].get_UnitTable().tableID, (int)UnitManager.instance.heroUnitList[i].damageMeter };
                    rmdData.Add(array);
                }
            }
            NetManager.instance.Send_WorldBossCombatEnd(rmdData, reciveRaidResultDel);

            m_bInit = true;
        }
    }

    void reciveRaidResultDel(Dictionary<string, object> _pData)
    {
        SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);

        // Rewards are handled only when the last-attacker flag is present and true.
        if (_pData.ContainsKey(JsonKey.WrdBosLstAttacker) && JsonDecode.toBool(JsonKey.WrdBosLstAttacker, _pData))
        {
            // Here GetUserData is a single flat [type, tableID, count] entry, not a list of
            // entries as on the other result screens.
            List<object> rewardItemList = JsonDecode.toList(JsonKey.GetUserData, _pData);
            MoneyType type = (MoneyType)Convert.ToInt32(rewardItemList[0]);
            int tableID = Convert.ToInt32(rewardItemList[1]);
            long count = Convert.ToInt64(rewardItemList[2]);
            // count is the new total, so the gain is the difference from the held count; it must
            // be read before updateSeverPoint stores the new total.
            int updateCount = (int)(count - UserMain.instance.get_ItemCount(type, tableID));

            PopUpManager.instance.rewardItemList.Clear();
            PopUpManager.instance.rewardItemList.Add(new GetItemData(type, tableID, updateCount));
            PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, string.Empty, TextData.ElbaText[4]));

            UserMain.instance.updateSeverPoint(type, tableID, count);
        }
    }

    void imageLoadComDel(string _imgName)
    {
        m_bossIcon.gameObject.SetActive(true);
        // Runs when the sprite collection finishes loading; the icon is shown and set to the
        // sprite named by iconSpriteID.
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

        // The name is cleared after release so a second backPopUp does not release the asset
        // again.
        if (!string.IsNullOrEmpty(m_sImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
            m_sImgName = null;
        }
    }

    private void TouchDamageInfo()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingPopUp);
    }
}
