/*
 * Wraps server JSON dictionaries for a level-reached event and a VIP shop entry, reading each
 * field through JsonDecode.toInt with its JsonKey. VIPShopData also gathers up to five reward
 * items from nested dictionaries under the keys "1" to "5".
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------
// サーバーから送られてくるレベル到達情報
//-------------------------------------------
public class LevelEventData
{
    public int	 ItIdx;
    public int   MsnIdx;
    public int   GwFlg;
    public int   RwdIDX;
    public int   ExeCnt;

    public LevelEventData(Dictionary<string, object> data)
    {
        // The field names don't always match their keys: GwFlg reads UserGwFlg and RwdIDX reads
        // RwdMsnIdx.
        ItIdx        = JsonDecode.toInt(JsonKey.ItIdx, data);
        MsnIdx        = JsonDecode.toInt(JsonKey.MsnIdx, data);
        GwFlg        = JsonDecode.toInt(JsonKey.UserGwFlg, data);
        RwdIDX        = JsonDecode.toInt(JsonKey.RwdMsnIdx, data);
        ExeCnt        = JsonDecode.toInt(JsonKey.ExeCnt, data);
    }
    // カテゴリーを取得
    public int MainCategory
    {
        // Takes bits 7 to 12 of MsnIdx, giving 0 to 63. Example: MsnIdx 645 (0x285) masks to
        // 0x280, and shifting right by 7 gives 5.
        get { return (MsnIdx & 0x001f80) >> 7; }
    }
}

//-------------------------------------------
// サーバーから送られてくるVIPショップのパラメータ
//-------------------------------------------
public class VIPShopData
{
    public ShopType ShopType;
    public int      ShopIdx;     //ショップのインデックス
    public int      ItTp;        //アイテム種別
    public int      ItNum;       //アイテムの数
    public int      BuyFlg;      //購入済みか
    public int      VwCh;        //表示可能条件を満たしているか
    public List<GetItemData> GetItemList = new List<GetItemData>();

    public VIPShopData( ShopType _type, Dictionary<string, object> data)
    {
        ShopType = _type;
        ShopIdx  = JsonDecode.toInt(JsonKey.ShopIdx, data);
        ItTp     = JsonDecode.toInt(JsonKey.ItTp, data);
        ItNum    = JsonDecode.toInt(JsonKey.ItNum, data);
        VwCh     = JsonDecode.toInt(JsonKey.VwCh, data);
		BuyFlg   = JsonDecode.toInt(JsonKey.Buyflg, data);

        // Reward slots are the keys "1" to "5"; missing keys are skipped, so gaps are allowed and
        // the list keeps slot order.
        for (int i = 1; i <= 5; i++)
        {
            if (data.ContainsKey( i.ToString() ) == false) { continue; }
            Dictionary<string, object> giftdata = JsonDecode.toDic(i.ToString(), data);

            MoneyType itemType = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, giftdata);
            int itemId = JsonDecode.toInt(JsonKey.ItIdx, giftdata);
            int itemNum = JsonDecode.toInt(JsonKey.ItNum, giftdata);
            
			//アイテム指定が存在しない場合は格納しない
            if( itemType != MoneyType.None ){
                GetItemList.Add(new GetItemData(itemType,itemId,itemNum));
            }
        }

    }

	public void set_Buy()
	{
		// Only writes 0 to the local field; nothing else in this object changes.
		BuyFlg = 0;
	}
}
