/*
 * Queues gold-coin and box drops and releases them one at a time onto the free company UI. init
 * loads the two prefabs that every spawn instantiates, so it must run before any queued drop is
 * released, and again after Release. set_BossDropItem fills the in-game queue and
 * set_FreeCompanyResultDropItem fills the free company queue. Update, called each frame, pops the
 * head of each queue once the shared delay and interval timers allow, instantiates it and adds its
 * FreeCompanyItemCon to itemList. set_RemoveAndGetItem and Release take those spawned items out of
 * the list and destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyItemManager
{
    /// <summary>
    /// Spawned drops still on screen; entries leave only through set_RemoveAndGetItem or Release.
    /// </summary>
    List<FreeCompanyItemCon>        m_ItemList              = new List<FreeCompanyItemCon>();
    /// <summary>
    /// Boss drop queue; Update always takes index 0, so list order is drop order.
    /// </summary>
    List<WaitItemData>              m_WaitItemList          = new List<WaitItemData>();
    /// <summary>
    /// Each entry also carries the grade that a box receives when it is spawned.
    /// </summary>
    List<FreeCompanyWaitItemData>   m_FreeCompanyWaitItemList = new List<FreeCompanyWaitItemData>(); // フリーカンパニー用

    Object  m_pGoldItem              = null;
    Object  m_pBoxItem               = null;
    /// <summary>
    /// Both queues share these timers: delay counts down first, then dropTime grows until it
    /// reaches waitTime, when one item spawns and dropTime returns to 0.
    /// </summary>
    float   m_fDropTime              = 0f;
    float   m_fWaitTime              = 0f;
    float   m_fDelayTime             = 0f;

    ////-----------------------------------------------------------

    public FreeCompanyItemManager () { }

    ////-----------------------------------------------------------
    
    public List<FreeCompanyItemCon> itemList {
        get {
            return m_ItemList;
        }
    }

    public List<WaitItemData> waitItemList {
        get {
            return m_WaitItemList;
        }
    }

    public List<FreeCompanyWaitItemData> freeCompanyWaitItemList {
        get {
            return m_FreeCompanyWaitItemList;
        }
    }

    public float delayTime {
        get {
            return m_fDelayTime;
        }
        set {
            m_fDelayTime = value;
        }
    }

    public float waitTime {
        get {
            return m_fWaitTime;
        }
        set {
            m_fWaitTime = value;
        }
    }

    public float dropTime {
        get {
            return m_fDropTime;
        }
        set {
            m_fDropTime = value;
        }
    }

    // 初期設定
    public void init()
    {
        // Every spawn instantiates one of these two prefabs, so init must run before Update
        // releases anything.
        m_pBoxItem  = Resources.Load( "Effect/Etc/FreeCompanyBox" );
        m_pGoldItem = Resources.Load( "Effect/Etc/Gold_coin" );
    }

    // 破棄
    public void Release()
    {
        // ItemDestory runs on each item before the list is cleared, so no spawned object is
        // dropped from tracking while still alive.
        for(int i=0; i<itemList.Count; i++) {
            itemList[i].ItemDestory();
        }

        // フリーカンパニー用
        m_FreeCompanyWaitItemList.Clear();

        m_WaitItemList.Clear();
        itemList.Clear();

        // The prefabs are cleared too, so init has to be called again before the next drop spawns.
        m_pGoldItem  = null;
        m_pBoxItem   = null;
        m_fDropTime  = 0f;
        m_fWaitTime  = 0f;
        m_fDelayTime = 0f;
    }

    // 削除と取得
    public void set_RemoveAndGetItem( FreeCompanyItemCon _item )
    {
        // The item is removed from itemList before ItemDestory, so the list never holds a
        // destroyed item.
        SoundManager.instance.playFxSound(SoundIndex.In_count );

        // エフェクト表示
        EffectManager.instance.addUIOneShotEffect( "mercenary_01",FreeCompanyManager_2.instance.freeCompanyUI.m_GetItemIcon.transform, Vector3.zero );

        itemList.Remove(_item);
        _item.ItemDestory();
    }

    // フリーカンパニードロップアイテムをつくる
    void make_FreeCompanyDropItem(Vector3 currentPos, Vector3 targetPos, float dropTime, GetItemData itemData, int itemGrade)
    {
        GameObject itemObj = null;

        // Gold uses the coin prefab; every other icon type uses the box prefab.
        if( itemData.itemIconType == MoneyType.Gold ) {
            itemObj = Object.Instantiate( m_pGoldItem ) as GameObject;
        }
        else {
            itemObj  = Object.Instantiate( m_pBoxItem ) as GameObject;
        }
        
        FreeCompanyItemCon item = itemObj.GetComponent<FreeCompanyItemCon>();
        item.set_ItemDropPos( itemObj, currentPos, targetPos, dropTime, FreeCompanyManager_2.instance.freeCompanyUI.transform, itemData );
        // ボックスならグレードをセット
        if(itemData.itemIconType != MoneyType.Gold) {
            item.set_Grade(itemGrade);
        }

        itemList.Add(item);
    }

    // インゲームドロップアイテムをつくる
    void make_InGameItem( Vector3 currentPos, Vector3 targetPos, float dropTime, GetItemData itemData )
    {
        // Builds boss drops the same way as make_FreeCompanyDropItem, but never sets a grade.
        GameObject itemObj = null;

        if(itemData.itemIconType == MoneyType.Gold) {
            itemObj = Object.Instantiate( m_pGoldItem ) as GameObject;
        }
        else {
            itemObj  = Object.Instantiate( m_pBoxItem ) as GameObject;
        }
        
        FreeCompanyItemCon item = itemObj.GetComponent<FreeCompanyItemCon>();
        item.set_ItemDropPos( itemObj, currentPos, targetPos, dropTime, FreeCompanyManager_2.instance.freeCompanyUI.transform, itemData );

        itemList.Add(item);
    }

    //　freecompanyのバトルが終わってから呼ぶ<Dictionary>
    public void set_FreeCompanyResultDropItem(Dictionary<int, List<GetItemData>> dropBoxInfoDic , int _getGoldNum, Vector3 startPos, Vector3 dropPos, float fallTime, float _delayTime )
    {
        // BOXアイテムがないならなにもしない
        if( dropBoxInfoDic.Count <= 0 ) {
            // Returning here also skips the gold, so gold with an empty dictionary queues nothing.
            return;
        }

        // 取得したゴールド情報
        int goldNum = _getGoldNum;

        if( goldNum > 0 ) {

            // Example: 1234 gold gives num 5, fraction 246 and surplus 4, so num becomes 6: five
            // drops of 246 and one of 4. With less gold than num, fraction is 0 and the first
            // drops carry 0.
            int num = get_GoldItemNum( goldNum );
            int fraction = goldNum / num;
            int surplus = goldNum - (fraction * num);

            if( surplus != 0 ) {
                num ++; //1足すことで余りの分が吐かれるようにする
            }

            for (int i = 0; i < num; i++) {

                int set_GoldNum = fraction;

                // Only the last drop takes the remainder, so the drops always sum to goldNum.
                if (i == (num - 1) && surplus != 0) {
                    set_GoldNum = surplus;
                }

                // Gold entries use grade 0 and item id 0 and are queued ahead of every box.
                freeCompanyWaitItemList.Add(new FreeCompanyWaitItemData( 0, new GetItemData(MoneyType.Gold,0,set_GoldNum),
                                                                         startPos,dropPos,fallTime) );
            }

        }
        
        // Each key becomes the grade of every box in its list, and items are copied into new
        // GetItemData. This method leaves delayTime and waitTime as they are.
        Dictionary<int, List<GetItemData>>.Enumerator enumerator = dropBoxInfoDic.GetEnumerator();

        int kind = 0;
        
        while (enumerator.MoveNext()) {
            kind = enumerator.Current.Key;

            // ボックスのアイテム
            for (int i = 0; i < enumerator.Current.Value.Count; i++) {
                freeCompanyWaitItemList.Add(new FreeCompanyWaitItemData( kind,
                                                                        new GetItemData( enumerator.Current.Value[i].itemIconType, 
                                                                                                 enumerator.Current.Value[i].itemID,
                                                                                                 enumerator.Current.Value[i].itemCount),
                                                                        startPos, dropPos, fallTime) );

            }
        }

    }

    // BOSSのアイテム出す
    public void set_BossDropItem( List<GetItemData> itemList, Vector3 startPos, Vector3 dropPos, float fallTime, float _delayTime )
    {
        if( itemList.Count <= 0 ) { return; }

        int goldNum = 0;
        int goldPickNum = 0;
        List<GetItemData> otherItemList = new List<GetItemData>();

        for( int i=0; i<itemList.Count; i++ ) {
            if( itemList[i].itemIconType == MoneyType.Gold ) {
                // Gold amounts from every gold entry are summed and cast to int; all other entries
                // keep their order.
                goldNum += (int)itemList[i].itemCount;
                goldPickNum++;
            }
            else {
                otherItemList.Add( itemList[i] );
            }
        }

        if( goldNum > 0 ) {

            int num          = get_GoldItemNum( goldNum );
            int fraction     = goldNum/num;
            int surplus      = goldNum - (fraction*num);

            if( surplus != 0 ) {
                num ++;
            }

            // 個数だけ用意
            GetItemData[] goldList = new GetItemData[num];
            for( int i=0; i<num; i++ ) {

                int set_GoldNum = fraction;
                if( i == (num-1) && surplus != 0) {
                    set_GoldNum = surplus;
                }

                goldList[i] = new GetItemData( MoneyType.Gold,0,set_GoldNum );

            }

            // Timers are only reset when gold is present; waitTime 0 makes Update release one drop
            // per frame once the delay has run out.
            delayTime      = _delayTime;
            int otherCount = otherItemList.Count;
            int totalNum = otherCount + num;
            waitTime       = 0f;

            int    waitOtherItemBoxNum = 0;
            if(otherCount > 0) {
                // Spacing between other items. Example: 5 gold drops and 2 others give totalNum 7
                // and spacing 7/2-1 = 2.
                waitOtherItemBoxNum = (totalNum/otherCount)-1;
            } 
            int    pickOtherItemBoxNum = 0;
            int    pickGoldItemBoxNum = 0;

            for( int i=0; i<totalNum; i++ ) {
                
                // An other item goes at each multiple of the spacing, or whenever gold has run
                // out. For the example above, i = 2 and i = 4 take the others, giving gold, gold,
                // other, gold, other, gold, gold.
                if( otherCount > 0 && pickOtherItemBoxNum < otherCount &&
                    ( i == (waitOtherItemBoxNum * (pickOtherItemBoxNum+1)) || pickGoldItemBoxNum >= num ) ) {
                    waitItemList.Add( new WaitItemData( otherItemList[pickOtherItemBoxNum],startPos,dropPos,fallTime ) );
                    pickOtherItemBoxNum ++;

                } else {
                    waitItemList.Add( new WaitItemData( goldList[pickGoldItemBoxNum],startPos,dropPos,fallTime ) );
                    pickGoldItemBoxNum ++;
                }
            }
        }
        else {
            // Without gold the other items are queued in their original order, and the timers stay
            // untouched.
            for( int i=0; i<otherItemList.Count; i++ ) {
                waitItemList.Add( new WaitItemData( otherItemList[i],startPos,dropPos,fallTime ) );
            }
        }
    }

    // 出現するゴールドの数を取得
    int get_GoldItemNum( long goldNum )
    {
        // Under 5000 gold gives 5 drops, 5000 and up gives 10, 13000 and up gives 15, and 100000
        // and up gives 20; before the remainder is added.
        int num = 5;
        if( goldNum >= 100000 ) {
            num = 20;
        }
        else if( goldNum >= 13000 ) {
            num = 15;
        }
        else if( goldNum >= 5000 ) {
            num = 10;
        }

        return num;
    }

    public void Update()
    {
         // 出現間隔で一つずつ降らせていく
        if( waitItemList.Count > 0 )
        {
            // No drop is released until the delay set by set_BossDropItem has counted down.
            if( delayTime > 0f ) {
                delayTime -= Time.deltaTime;
            }
            else {
                dropTime += Time.deltaTime;
                if( dropTime >= waitTime )
                {
                    dropTime = 0f;

                    WaitItemData data = waitItemList[0];
                    make_InGameItem( data.startPos,data.dropPos,data.fallTime,data.itemData );
                    // The head is removed only after it has spawned, so the next frame's drop is
                    // the following entry.
                    waitItemList.RemoveAt(0);
                }
            }
        }

        // フリーカンパニー用の出現間隔で一つずつ降らせていく
        if( freeCompanyWaitItemList.Count > 0 )
        {
            // Uses the same delayTime and dropTime as the block above rather than timers of its
            // own.
            if( delayTime > 0f ) {
                delayTime -= Time.deltaTime;
            }
            else {
                dropTime += Time.deltaTime;
                if( dropTime >= waitTime )
                {
                    dropTime = 0f;
                    FreeCompanyWaitItemData data = freeCompanyWaitItemList[0];
                    make_FreeCompanyDropItem( data.startPos,data.dropPos,data.fallTime,data.itemData,data.gradeNum );

                    freeCompanyWaitItemList.RemoveAt(0);
                }
            }
        }
    }
}
