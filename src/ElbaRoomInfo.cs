/*
 * Drives the info panel for one selected Elba floor, which is either a monster battle, a reward
 * box or a holy place. Set_ElbaInfo must run first: it stores the ElbaData and ElbaUI, rebuilds
 * the unit icons or the box or altar object, and sets m_ObjAni. Clicks on either button reach
 * ElbaRoomClickDel, which opens party setup, requests the reward, or plays the holy place sequence
 * and then sends its request. Server replies update the stored currencies, items and unit state. A
 * popup's OK callback then marks the floor complete through ElbaManager and moves the view to the
 * next floor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ElbaRoomInfo : MonoBehaviour
{
    // 기본.
    public tk2dUIItem StartBtn;
    public tk2dUIItem OpentBtn;
    public tk2dSprite m_OpenBtnText;

    public TextLabel TitleText;
    public GameObject RewardAndBufObj;
    public tk2dSprite BackImg;
    public TextLabel InfoText;
    public Transform RewardParent;

    protected Animation m_ObjAni;

    // 몬스터룸 정보.
    public GameObject MonsterObj;
    public Transform MyMonParent;
    public Transform EnemyMonParent;

    public TextReSize MyNickName;
    public TextMesh EnemyNickName;
    public TextMesh[] PowerTitle;
    public TextMesh MyPower;
    public TextMesh EnemyPower;
    
    // 변수들.
    protected ElbaData elbaData;
    protected ElbaUI elbaui;

    /// <summary>
    /// Set while a reward or holy place open sequence runs; the click handler ignores those rooms
    /// while it is true, and in this class only Set_ElbaInfo clears it.
    /// </summary>
    bool m_bOpenAni = false;
    /// <summary>
    /// Completion effect spawned by ElbaComEffectAni, kept here so a repeat run or OnDestroy can
    /// remove a copy that is still alive.
    /// </summary>
    GameObject m_ComEffect;

    void Start()
    {
        // Both buttons share one handler; Set_ElbaInfo decides which of them is visible from the
        // room type.
        StartBtn.OnClick += ElbaRoomClickDel;
        OpentBtn.OnClick += ElbaRoomClickDel;

        for (int i = 0; i < this.PowerTitle.Length; i++)
            this.PowerTitle[i].text = TextData.RankBattleUIText[7];
    }

	void Update ()
	{
	}

    void OnDestroy()
    {
        if(m_ComEffect != null)
        {
            Destroy(m_ComEffect);
        }
    }

    /// <summary>
    /// Must be called before any click, because the handlers and reply callbacks read elbaData and
    /// elbaui. Calling it again resets m_bOpenAni, so a reused panel accepts clicks for the new
    /// room.
    /// </summary>
    public void Set_ElbaInfo(ElbaUI _elbaui, ElbaData _elba)
    {
        this.m_bOpenAni = false;
        this.elbaui = _elbaui;
        elbaData = _elba;

        StartBtn.gameObject.SetActive(elbaData.elbaType == ElbaType.Monster);
        MonsterObj.SetActive(elbaData.elbaType == ElbaType.Monster);
        OpentBtn.gameObject.SetActive(elbaData.elbaType != ElbaType.Monster);
        RewardAndBufObj.SetActive(elbaData.elbaType != ElbaType.Monster);

        //몬스터 방 초기화.
        ChildLstAllDelete(RewardParent);
        ChildLstAllDelete(EnemyMonParent);
        ChildLstAllDelete(MyMonParent);

        TitleText.text = string.Format(TextData.ElbaText[10], elbaData.floorNum);


        switch (elbaData.elbaType)
        {
            case ElbaType.Monster:
                // The cast throws unless the data object for a Monster room is an ElbaMonsterData.
                ElbaMonsterData temp = (ElbaMonsterData)elbaData;

                // There are always five enemy slots, and slots past the end of the opponent's list
                // get an empty icon. Each filled slot takes its hp and cooldown state from
                // ElbaManager by slot index i.
                for(int i = 0; i<5; i++)
                {
                    if(temp.monsterDataList.Count > i && temp.monsterDataList[i] != null)
                    {
                        UnitData unit = temp.monsterDataList[i];
                        Create_UnitIcon(unit, EnemyMonParent, i).set_ElbaUnitIcon(unit, ElbaManager.instance.get_MonElbaUnitData(i), null);
                    }
                    else
                    {
                        Create_UnitIcon(null, EnemyMonParent, i);
                    }
                }

                List<int> partyList = UserMain.instance.get_PartyInfo(DungeonType.Elba);

                for(int i = 0; i<5; i++)
                {
                    // A party member gets an icon only if its unit exists and its stored hp ratio
                    // is above zero. A defeated hero therefore leaves an empty icon in its slot.
                    if (partyList.Count > i && UserMain.instance.get_UnitData(partyList[i]) != null && ElbaManager.instance.get_HeroElbaUnitData(partyList[i]).hpPer > 0f)
                    {
                        UnitData unit = UserMain.instance.get_UnitDataDic[partyList[i]];
                        Create_UnitIcon(unit, MyMonParent, i).set_ElbaClickUnitIcon(unit, ElbaManager.instance.get_HeroElbaUnitData(unit.unitTableID), null);
                    }
                    else
                    {
                        Create_UnitIcon(null, MyMonParent, i);
                    }
                }

                MyNickName.text = TextData.ElbaText[11];
                EnemyNickName.text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[16], temp.userLevel), temp.userNick);
                EnemyPower.text = temp.battlePoint.ToString();

                SetUserPowerText();

                break;
            case ElbaType.Reward:
                BackImg.SetSprite("Elba_05");
                GameObject temp1 = Instantiate(Resources.Load("Effect/Etc/Tresure_Box_01")) as GameObject;
                temp1.transform.parent = RewardParent;
                temp1.transform.localPosition = new Vector3(0f, -0.5f, 0f);
                temp1.transform.localScale = Vector3.one * 65f;
                temp1.transform.localRotation = Quaternion.Euler(new Vector3(10f, 20f, 0f));

                UtilMain.ChangeLayersRecursively(temp1.transform, LayerMask.NameToLayer(TextData.GUILayer));

                m_ObjAni = temp1.GetComponentInChildren<Animation>();

                // For these stage indexes the box is given texture variant 2; if that texture
                // fails to load, the prefab keeps its own texture.
                if ((elbaData.elbaStageIndex == 3) || (elbaData.elbaStageIndex == 6) || (elbaData.elbaStageIndex == 9)
                    || (elbaData.elbaStageIndex == 12) || (elbaData.elbaStageIndex == 13))
                {
                    string key2 = string.Format(TextData.StatInfoText[7], TextData.BoxTexName, 2);
                    Texture texture = Resources.Load(key2) as Texture;
                    if (texture != null)
                    {
                        UtilMain.ChangeMaterialTexture(temp1, TextData.UnitMainText, texture);
                    }
                }

                InfoText.text = TextData.ElbaText[13];
                m_OpenBtnText.SetSprite(TextData.FormatText(TextData.ButtonText, 185));

                // A completed box is shown already open by seeking the Open clip to 5 seconds
                // before playing it.
                if (_elba.bCom)
                {
                    m_ObjAni["Open"].time = 5f;
                    m_ObjAni.Play("Open");

                    // From floor 30 on, a completed box also hides its open button.
                    if (_elba.floorNum >= 30)
                    {
                        OpentBtn.gameObject.SetActive(false);
                    }
                }

                break;
            case ElbaType.HolyPlace:
                BackImg.SetSprite("Elba_06");

                GameObject HolyParant = EffectManager.instance.addUIOneShotEffect("HolyPlaceObj", RewardParent, new Vector3(0f, -1.2f, 0f));
                HolyParant.transform.localRotation = Quaternion.identity;
                HolyParant.transform.localScale = Vector3.one * 65f;

                GameObject Shadow = EffectManager.instance.addUIOneShotEffect("UIShadow", HolyParant.transform, Vector3.zero);
                Shadow.transform.localRotation = Quaternion.Euler(new Vector3(280f, 0f, 0f));

                GameObject HolyEffect = EffectManager.instance.addUIOneShotEffect("HolyPlaceObj_Effect_Idle", HolyParant.transform, Vector3.zero);
                // Dividing by the parent's world scale cancels the 65x scaling above. For example,
                // with a lossy scale of 65 the effect gets a local scale of 1/65 and ends up at
                // scale 1 in world space.
                HolyEffect.transform.localScale = new Vector3(1f / HolyParant.transform.lossyScale.x, 1f / HolyParant.transform.lossyScale.y, 1f / HolyParant.transform.lossyScale.z);
                HolyEffect.transform.localRotation = DefineClass.Rotate180;

                m_ObjAni = HolyParant.GetComponentInChildren<Animation>();

                InfoText.text = TextData.ElbaText[12];
                m_OpenBtnText.SetSprite(TextData.FormatText(TextData.ButtonText, 108));

                break;
        }
    }

    void ChildLstAllDelete(Transform _parent)
    {
        foreach (Transform i in _parent)
        {
            Destroy(i.gameObject);
        }
    }

    /// <summary>
    /// Adds power plus the combination bonus for every Elba party member whose stored hp ratio is
    /// above zero. Unlike the icon loop, this loop does not stop at five entries. For example,
    /// living units worth 1000+200 and 800+0 display 2000.
    /// </summary>
    void SetUserPowerText()
    {
        int power = 0;
        
        List<int> partyList = UserMain.instance.get_PartyInfo(DungeonType.Elba);

        for (int i = 0; i < partyList.Count; i++)
        {
            var key = partyList[i];
            if (UserMain.instance.get_UnitData(key) != null)
            {
                UnitData unit = UserMain.instance.get_UnitDataDic[partyList[i]];

                if(ElbaManager.instance.get_HeroElbaUnitData(unit.unitTableID).hpPer > 0f)
                    power += unit.power + unit.get_UnitCombieBattlePoint();
            }
        }
        
        MyPower.text = power.ToString();
    }

    ElbaUnitIconObj Create_UnitIcon(UnitData _unit, Transform _parent, int _index)
    {
        GameObject tempObj = Instantiate(Resources.Load("UI_RH/ElbaUI/ElbaUnitIconObj")) as GameObject;
        Transform tempTrans = tempObj.transform;
        tempTrans.parent = _parent;
        tempTrans.localScale = Vector3.one * 0.75f;
        // Spaces the five slots 90 apart around 0: index 0 gives -180, index 2 gives 0 and index 4
        // gives 180.
        tempTrans.localPosition = new Vector3(_index * 90f - 225f + 45f, 0f, -10f);

        return tempObj.GetComponent<ElbaUnitIconObj>();
    }

    // 버튼눌릴떄. 
    public void ElbaRoomClickDel()
    {
        // Clicks are ignored while a request is in flight, before Set_ElbaInfo has run, and for
        // rooms that are already completed.
        if (NetManager.instance.bConnecting) return;
        if (elbaData == null)return;
        if (elbaData.bCom) return;

        // Only the current floor can be entered or opened. Any other floor shows a notice
        // formatted with floorNum - 1; for example, floor 5 formats the text with 4.
        bool bCurrent = (elbaData.floorNum == ElbaManager.instance.currentFloor);

        switch (elbaData.elbaType)
        {
            case ElbaType.Monster:
                if (bCurrent)
                {
                    ElbaManager.instance.selectElbaData = elbaData;
                    UIManager.instance.addUIMenu(UI_InfoType.ElbaEnterSetPartyUI, null);
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, string.Empty, string.Format(TextData.ElbaText[6], elbaData.floorNum - 1)));
                }
                break;
            case ElbaType.Reward:
                if (m_bOpenAni) return;
                if (bCurrent)
                {
                    // The reply goes to Recive_ElbaReward, and m_bOpenAni is set only when that
                    // reply arrives.
                    NetManager.instance.Send_ElbaReward(elbaData.elbaStageIndex, Recive_ElbaReward);
                }
                else
                {
                    // A reward room that is not current previews its gold drop in the reward
                    // popup, followed by a None entry with amount zero.
                    ElbaRewardData d = (ElbaRewardData)elbaData;
                    
                    PopUpManager.instance.rewardItemList.Clear();
                    PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.Gold, 0, d.dropGold, -1));
                    PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.None, 0, 0));

                    PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, string.Empty, string.Format(TextData.ElbaText[6], elbaData.floorNum - 1)));
                }
                break;
            case ElbaType.HolyPlace:
                if (m_bOpenAni) return;
                if (bCurrent)
                {   
                    StartCoroutine(OpenSntmBufAni());
                }
                else
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, string.Empty, string.Format(TextData.ElbaText[6], elbaData.floorNum - 1)));
                }
                break;
        }
    }

    /// <summary>
    /// The server sends new totals rather than the amounts gained. Each reward shown is therefore
    /// the new total minus the stored value.
    /// </summary>
    void Recive_ElbaReward(Dictionary<string, object> _data)
    {
        this.m_bOpenAni = true;
        elbaui.set_Block(true);

        PopUpManager.instance.rewardItemList.Clear();

        //재화.
        long gold = JsonDecode.toLong(JsonKey.Gold, _data);
        int red = JsonDecode.toInt(JsonKey.RedCo, _data);

        // These differences must be taken before updateSeverPoint overwrites the stored totals, or
        // they would come out as zero. For example, stored gold 1000 and received 1500 lists 500
        // gold; gold and red are listed only when they grew.
        int serverGold = (int)(gold - UserMain.instance.playerPoint(MoneyType.Gold));
        int serverRed = red - (int)UserMain.instance.playerPoint(MoneyType.RedCo);

        UserMain.instance.updateSeverPoint(MoneyType.Gold, gold);
        UserMain.instance.updateSeverPoint(MoneyType.RedCo, red);

        if (serverGold > 0)
        {
            PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.Gold, 0, serverGold));
        }
        if (serverRed > 0)
        {
            PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.RedCo, 0, serverRed));
        }

        //승급재료.
        List<object> upgradeMat = JsonDecode.toList(JsonKey.PmtMtrLst, _data);

        for (int i = 0; i < upgradeMat.Count; i++)
        {
            // Each material entry is a list of [material number, new total].
            List<object> getData = (List<object>)upgradeMat[i];

            int matNo = Convert.ToInt32(getData[0]);
            int matCount = Convert.ToInt32(getData[1]);

            // Materials use the same total-minus-stored difference, but they are listed whatever
            // its sign. The new total is written afterwards.
            int intCount = matCount - UserMain.instance.get_UpgradeUnitMatCount(matNo);
            GetItemData getItem = new GetItemData(MoneyType.PmtMtr, matNo, intCount, -1);
            PopUpManager.instance.rewardItemList.Add(getItem);

            UserMain.instance.set_UpdateItemCount(MoneyType.PmtMtr, matNo, matCount);
        }

        //강화재료.
        List<object> equipMat = JsonDecode.toList(JsonKey.UpMtrLst, _data);

        for (int i = 0; i < equipMat.Count; i++)
        {
            List<object> getData = (List<object>)equipMat[i];

            int matNo = Convert.ToInt32(getData[0]);
            int matCount = Convert.ToInt32(getData[1]);

            int intCount = matCount - UserMain.instance.get_EquipmentMatCount(matNo);
            GetItemData getItem = new GetItemData(MoneyType.UpMtr, matNo, intCount, -1);
            PopUpManager.instance.rewardItemList.Add(getItem);

            UserMain.instance.set_UpdateItemCount(MoneyType.UpMtr, matNo, matCount);
        }

        StartCoroutine(ElbaRewardEffect());
    }

    /// <summary>
    /// Blocks the UI, plays the open animation and effect, waits 2 seconds, then shows the reward
    /// popup from the list filled by Recive_ElbaReward. PopupResultReward unblocks the UI on OK.
    /// </summary>
    IEnumerator ElbaRewardEffect()
    {
        elbaui.set_Block(true);
        SoundManager.instance.playFxSound(SoundIndex.in_success);
        
        set_Open();
        EffectManager.instance.addUIOneShotEffect("RewardEffect", RewardParent, new Vector3(0f, 100f, 0f));

        yield return new WaitForSeconds(2f);

        PopupData tempPopData = new PopupData(PopupType.Notice, string.Empty, TextData.ElbaText[4], PopupResultReward);
        tempPopData.set_Object(1);

        PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, tempPopData);
    }

    /// <summary>
    /// On OK, marks the floor complete. It then hides the selection image if this is the last
    /// floor, or otherwise moves the view to ElbaManager's current floor. After that it plays this
    /// room's end animation, refreshes the info window and unblocks the UI.
    /// </summary>
    void PopupResultReward(PopResult _result, object _param)
    {
        if(_result == PopResult.OK)
        {
            ElbaManager.instance.set_ComFloor(elbaData);

            bool bEnd = false;

            // The last entry of elbaDataList counts as the final floor, and reaching it also
            // starts the completion effect.
            if (ElbaManager.instance.elbaDataList[ElbaManager.instance.elbaDataList.Count - 1].floorNum == elbaData.floorNum)
            {
                elbaui.m_SelectElbaImg.gameObject.SetActive(false);
                bEnd = true;
            }
            else
            {
                elbaui.set_Floor(ElbaManager.instance.currentFloor, true);
            }

            elbaui.GetElbaRoomObj(elbaData).set_EndAni(true);
            elbaui.Set_ElbaInfoWindow();
            elbaui.set_Block(false);

            if (bEnd)
            {
                StartCoroutine(ElbaComEffectAni());
            }
        }
    }

    /// <summary>
    /// Any earlier completion effect is destroyed first, so only one exists. The new one grows from
    /// zero to full size over 0.5 s with a spring ease, holds until 1.5 s after the start, shrinks
    /// over 0.5 s and is then destroyed.
    /// </summary>
    IEnumerator ElbaComEffectAni()
    {
        OpentBtn.gameObject.SetActive(false);

        if(m_ComEffect != null)
        {
            Destroy(m_ComEffect);
        }

        m_ComEffect = EffectManager.instance.addUIOneShotEffect("Effect/UI/ElbaComEffect", Vector3.zero);
        m_ComEffect.transform.parent = this.transform;
        m_ComEffect.transform.localScale = Vector3.zero;
        m_ComEffect.transform.localPosition = new Vector3(0f, 0f, -100f);

        TransAni.Scale(m_ComEffect).set(Vector3.one, 0.5f, 0f, new EasingFunction(TransType.spring));

        yield return new WaitForSeconds(1.5f);

        TransAni.Scale(m_ComEffect).set(Vector3.zero, 0.5f, 0f, new EasingFunction(TransType.spring));

        yield return new WaitForSeconds(0.5f);

        Destroy(m_ComEffect);
    }

    /// <summary>
    /// Sets m_bOpenAni to stop repeat clicks, blocks input and plays the altar animation and effect
    /// for 1.33 s. It then unblocks and sends the buff request, whose reply is handled by
    /// Receive_SntmBuf.
    /// </summary>
    IEnumerator OpenSntmBufAni()
    {
        this.m_bOpenAni = true;

        elbaui.set_Block(true);
        SoundManager.instance.playFxSound(SoundIndex.in_success);

        set_Open();

        GameObject tempEffect = EffectManager.instance.addUIOneShotEffect("HolyPlaceEffect", m_ObjAni.transform, new Vector3(0f, 0f, 3f));
        // Uses the same inverse world scale as in Set_ElbaInfo, so the effect keeps world scale 1
        // under the scaled altar.
        tempEffect.transform.localScale = new Vector3(1f / m_ObjAni.transform.lossyScale.x, 1f / m_ObjAni.transform.lossyScale.y, 1f / m_ObjAni.transform.lossyScale.z);

        yield return new WaitForSeconds(1.33f);

        elbaui.set_Block(false);

        NetManager.instance.Send_ElbaSntmBuf(elbaData.elbaStageIndex, Receive_SntmBuf);
    }

    /// <summary>
    /// Does nothing for Monster rooms or when no Animation was found. For the holy place, Idle is
    /// queued to start once Action1 ends.
    /// </summary>
    public void set_Open()
    {
        if (m_ObjAni == null)return;

        switch (elbaData.elbaType)
        {
            case ElbaType.Reward:
                m_ObjAni.Play("Open");
                break;
            case ElbaType.HolyPlace:
                m_ObjAni.Play("Action1");
                m_ObjAni.PlayQueued("Idle");
                break;
        }
    }

    /// <summary>
    /// Applies the buff reply in order. It sets the current Elba index, parses the per-unit hp and
    /// cooldown state, grants units or soul stones, and opens the popup for the buff type. Last, it
    /// copies the new unit state into ElbaManager.
    /// </summary>
    void Receive_SntmBuf(Dictionary<string, object> _data)
    {
        elbaui.set_Block(true);

        PopUpManager.instance.rewardItemList.Clear();

        int index = JsonDecode.toInt(JsonKey.ElbaIdx, _data);

        ElbaManager.instance.set_CurrentElbaIndex(index);

        List<object> monStatus = JsonDecode.toList(JsonKey.MonStatus, _data);
        Dictionary<int, ElbaUnitData> unitData = new Dictionary<int, ElbaUnitData>();

        for (int i = 0; i < monStatus.Count; i++)
        {
            List<object> getData = (List<object>)monStatus[i];

            // Each status entry holds the unit number at item 8, after the eight values that
            // ElbaUnitData reads. A repeated unit number makes Dictionary.Add throw.
            int monNo = Convert.ToInt32(getData[8]);
            unitData.Add(monNo, new ElbaUnitData(getData));
        }

        List<object> serverMonList = JsonDecode.toList(JsonKey.MonLst, _data);

        for (int i = 0; i < serverMonList.Count; i++)
        {
            Dictionary<string, object> monData = (Dictionary<string, object>)serverMonList[i];

            int monNo = JsonDecode.toInt(JsonKey.MonIdx, monData);
            int stone = JsonDecode.toInt(JsonKey.SoStn, monData);
            // A stone total above the stored count means the unit was already owned and gained
            // stones. Otherwise the entry is registered as a new unit and listed with amount 0.
            int count = stone - UserMain.instance.get_UnitPiece(monNo);

            if (count > 0)
            {
                UserMain.instance.updateSeverPoint(MoneyType.SoStn, monNo, stone);
                PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.SoStn, monNo, count));
            }
            else
            {
                UserMain.instance.set_NewUnit(monData);
                PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.Mon, monNo, 0));
            }
        }

        ElbaHolyPlace tempHoly = (ElbaHolyPlace)elbaData;

        ElbaBuffTableData tempBuffData = TableDataManager.instance.get_ElbaBuffTableData(tempHoly.elbaBuffIndex);

        List<int> deathUnitList = new List<int>();

        // Each case opens a popup whose OK callback completes the floor. FreePass uses its own
        // callback, which also starts the free pass effect.
        switch (tempBuffData.elbaBuffType)
        {
            case ElbaBuffType.FreePass:
                PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], tempBuffData.infoText, PopupResultFreePass));
                break;
            case ElbaBuffType.GetHero:
                PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], tempBuffData.infoText, PopupResultSntmBuff));
                break;
            case ElbaBuffType.RecoverCoolTime:
                PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], string.Format(tempBuffData.infoText, tempBuffData.value), PopupResultSntmBuff));
                break;
            case ElbaBuffType.RecoverHp:
                PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], string.Format(tempBuffData.infoText, tempBuffData.value), PopupResultSntmBuff));
                break;
            case ElbaBuffType.Revival:
                int key = 0;
                ElbaUnitData getUserUnit = null;

                // Revival targets are heroes whose stored hp ratio is 0 or below but whose new
                // state in this reply has hp above zero. The scan runs before the refresh loop
                // below writes the new state into the hero data.
                foreach (KeyValuePair<int, ElbaUnitData> itr in ElbaManager.instance.userElbaUnitDataDic)
                {
                    key = itr.Key;
                    getUserUnit = itr.Value;

                    if (getUserUnit.hpPer <= 0f && unitData.ContainsKey(key) && unitData[key].hpPer > 0f)
                    {
                        deathUnitList.Add(key);
                    }
                }

                if (deathUnitList.Count > 0)
                {
                    // A value of 0 shows the plain info text. Otherwise each revived hero is
                    // listed and the text is formatted with their count; for example, two revived
                    // heroes format it with 2.
                    if (tempBuffData.value == 0)
                    {
                        PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], tempBuffData.infoText, PopupResultSntmBuff));
                    }
                    else
                    {
                        PopUpManager.instance.rewardItemList.Clear();

                        for (int i = 0; i < deathUnitList.Count; i++)
                        {
                            PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.Mon, deathUnitList[i], 0));
                        }

                        PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], string.Format(tempBuffData.infoText, deathUnitList.Count), PopupResultSntmBuff));
                    }
                }
                else
                {
                    // When no hero was revived, a fallback text is shown, but OK still completes
                    // the floor.
                    PopUpManager.instance.addPopDialog(PopUpUI.ElbaTextPopUp, new PopupData(PopupType.Notice, TextData.ElbaText[3], TextData.ElbaText[5], PopupResultSntmBuff));
                }
                break;
        }

        if (unitData.Count > 0)
        {
            int updateKey = 0;
            ElbaUnitData updateUnit = null;

            foreach (KeyValuePair<int, ElbaUnitData> itr in unitData)
            {
                updateKey = itr.Key;
                updateUnit = itr.Value;

                ElbaManager.instance.get_HeroElbaUnitData(updateKey).refresh_ElbaUnitData(updateUnit);
            }
        }

        elbaui.set_Block(false);
    }

    /// <summary>
    /// Same floor completion steps as PopupResultReward, without the end animation, unblocking or
    /// completion effect, because Receive_SntmBuf already unblocked the UI.
    /// </summary>
    void PopupResultSntmBuff(PopResult _result, object _param)
    {
        if (_result == PopResult.OK)
        {
            ElbaManager.instance.set_ComFloor(elbaData);

            if (ElbaManager.instance.elbaDataList[ElbaManager.instance.elbaDataList.Count - 1].floorNum == elbaData.floorNum)
            {
                elbaui.m_SelectElbaImg.gameObject.SetActive(false);
            }
            else
            {
                elbaui.set_Floor(ElbaManager.instance.currentFloor, true);
            }

            elbaui.Set_ElbaInfoWindow();
        }
    }

    /// <summary>
    /// Same as PopupResultSntmBuff, and it also starts ElbaUI's free pass effect after the floor
    /// update.
    /// </summary>
    void PopupResultFreePass(PopResult _result, object _param)
    {
        if (_result == PopResult.OK)
        {
            ElbaManager.instance.set_ComFloor(elbaData);

            if (ElbaManager.instance.elbaDataList[ElbaManager.instance.elbaDataList.Count - 1].floorNum == elbaData.floorNum)
            {
                elbaui.m_SelectElbaImg.gameObject.SetActive(false);
            }
            else
            {
                elbaui.set_Floor(ElbaManager.instance.currentFloor, true);
            }

            elbaui.Set_ElbaInfoWindow();
            StartCoroutine(elbaui.ElbaFreePassEffect());
        }
    }
}
