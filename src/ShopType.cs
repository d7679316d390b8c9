/// <summary>
/// Values from 4 on are pinned and skip 2, 3 and 15, so they likely match numbers from elsewhere;
/// give new shops explicit values. NormalShop takes 1 after None 0.
/// </summary>
public enum ShopType
{
    None                //없음
    , NormalShop        //일반상점
    , GuildShop = 4     //길드상점
    , ElbaShop = 5      //엘바상점
    , RankShop = 6      //자유대전상점
    , SoStnShop= 7      //공성전상점
    , GoGsShop= 8       //고스트교과 
    , WtBellShop= 9     //엘바상점 에메랄드큐브
    , SkP = 10          //스킬포인트    
    , RsElCnt = 11      //엘바던전 횟수초기화
    , RsRkCnt = 12      // 자유대전 횟수초기화
    , VIPSpecialShop=13  //VIP구입목록 스페셜상품
    , VIPShop = 14      //VIP구입목록 
    , GuildBattleResetMoney = 16    // 길드전 재도전 횟수 초기화  
    , Guild_Cnt_Reset = 17  //공성전초기화
    , RsRk15Cnt = 18    //랭크대전stadium15
    , CaptureDungeonReset = 19
    , ColosseumReset = 20   //콜로세움 
    , GuildResetEnter = 15  // 길드전 첫 재도전 초기화
    , GuildReset = GuildBattleResetMoney
};
