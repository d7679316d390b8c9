/*
 * Defines a flat set of shared string values, one public static string field per value, reached
 * through the class name. Apart from AlchemyBagSize, whose value is "AcmBagSize", each value is
 * spelled exactly like its field name. The class holds no state beyond these fields and has no
 * methods, so nothing here reads, combines or checks the values. The #region blocks and blank
 * lines only group entries in the source and have no effect at run time.
 */
using UnityEngine;

/// <summary>
/// All members are static, so the class is used only as JsonKey.Field and an instance would carry
/// nothing. The fields are static rather than const, so they cannot be case labels in a switch
/// statement; comparisons against them need == or string.Equals. Because the fields are not
/// readonly, an assignment to one changes the string that every later reader of that field gets.
/// </summary>
public class JsonKey {
    /// <summary>
    /// Renaming a field leaves its string unchanged, while editing the quoted value changes the
    /// string that every user of the field receives. The field name and the value therefore only
    /// stay in step if both are edited together.
    /// </summary>
    public static string GetBaseURL = "GetBaseURL";
    public static string ResultCode = "ResultCode";
    public static string Col = "Col";
    public static string Data = "Data";
    public static string Status = "Status";
    public static string ServerTime = "ServerTime";
    public static string TermsUrl = "TermsUrl";
    public static string LggCd = "LggCd";
    /// <summary>
    /// info and type are lowercase and separate from Type below. Under ordinal comparison "type"
    /// and "Type" do not match, so the field chosen decides which spelling is used.
    /// </summary>
    public static string info = "info";
    public static string type = "type";
    public static string IDX = "IDX";
    public static string ID = "ID";
    public static string KEY = "KEY";
    public static string TID = "TID";
    public static string AID = "AID";
    public static string Name = "Name";
    public static string Text = "Text";
    public static string Text2 = "Text2";
    public static string Type = "Type";
    public static string Log = "Log";
    public static string Ver = "Ver";
    public static string Sub = "Sub";
    public static string Len = "Len";
    public static string AssetType = "AssetType";
    /// <summary>
    /// Forder is kept exactly as spelled. Changing the spelling of the value would stop it matching
    /// any data that uses this form.
    /// </summary>
    public static string Forder = "Forder";
    public static string ServerID = "ServerID";

    public static string UserID = "UserID";
    public static string SessionID = "SessionID";
    /// <summary>
    /// ItTp, ItIdx and ItNum form a triple. RwdItTp, RwdItIdx and RwdItNum near the end of the
    /// class repeat it with an Rwd prefix, and the two triples are independent strings.
    /// </summary>
    public static string ItTp = "ItTp";
    public static string ItIdx = "ItIdx";
    public static string ItNum = "ItNum";
    public static string TmLst = "TmLst";
    public static string UserInfo = "UserInfo";

    public static string NkNm = "NkNm";
    public static string UserLv = "UserLv";
    public static string UserExp = "UserExp";

    public static string StgIdx = "StgIdx";
    public static string EltStgIdx = "EltStgIdx";
    public static string TribStgIdx = "TribStgIdx";

    public static string OcptStgIdx = "OcptStgIdx";

    public static string CtAtkStgIdx = "CtAtkStgIdx";

    public static string OcptCnt = "OcptCnt";
    /// <summary>
    /// RsOcptCnt sits beside the unprefixed OcptCnt. The Rs prefix is part of each spelled-out
    /// string and is not added by any code here.
    /// </summary>
    public static string RsOcptCnt = "RsOcptCnt";

    public static string OcptMemLst = "OcptMemLst";

    public static string ActPw = "ActPw";

    public static string Gold = "Gold";

    public static string GoBell = "GoBell";
    public static string WtBell = "WtBell";
    public static string SvBell = "SvBell";
    public static string BlkCo = "BlkCo";
    public static string RedCo = "RedCo";

    public static string TrdStn = "TrdStn";
    public static string ChallengeTowerRubyCnt = "ChallengeTowerRubyCnt";

    /// <summary>
    /// RsWkDgnCt ends in Ct, while the neighbouring values end in Cnt. Each value is used as
    /// written, so the suffixes cannot be made uniform without changing the strings.
    /// </summary>
    public static string RsWkDgnCt = "RsWkDgnCt";
    public static string RsEquiDgnCnt = "RsEquiDgnCnt";
    public static string RsTmTwrCnt = "RsTmTwrCnt";
   
    public static string DwTk = "DwTk";
    public static string DiaDwTk = "DiaDwTk";

    public static string PdCnt = "PdCnt";
    /// <summary>
    /// PdTime here and PdTm in the later group are two different values. Picking the wrong field
    /// yields the other string, not an alias.
    /// </summary>
    public static string PdTime = "PdTime";

    /// <summary>
    /// WtBellatime has a lowercase letter right after WtBell. That letter is part of the value and
    /// must be kept.
    /// </summary>
    public static string WtBellatime = "WtBellatime";
    public static string SkPo = "SkPo";
    public static string SkPoTime = "SkPoTime";

    public static string ComStgLst = "ComStgLst";
    public static string GetBnsLst = "GetBnsLst";

    public static string EnterStgLst = "EnterStgLst";
    public static string RstStgLst = "RstStgLst";

    public static string FreFstComTime = "FreFstComTime";

    public static string RewardPointLst = "RewardPointLst";
    public static string RwdUITcLst = "RwdUITcLst";

    public static string TeamSkTreeLst = "TeamSkTreeLst";
    public static string PtnTeamSkTreeLst = "PtnTeamSkTreeLst";


    public static string VIPLv = "VIPLv";
    public static string VIPP = "VIPP";
    public static string ChShopBlc = "ChShopBlc";
    public static string CmyFreeCnt = "CmyFreeCnt";
    public static string CmyPrice = "CmyPrice";
    public static string MonthPay = "MonthPay";
    public static string MonthPrmPay = "MonthPrmPay";
    public static string MonthAnySoStn = "MonthAnySoStn";
    public static string RsWtBellCnt = "RsWtBellCnt";
    public static string GoGsCnt = "GoGsCnt";
    public static string BuySkPCnt = "BuySkPCnt";
    public static string RsElCnt = "RsElCnt";

    public static string FreeRsCnt= "FreeRsCnt";

	public static string RsRkCnt = "RsRkCnt";
    public static string SpcDgnGage = "SpcDgnGage";
    public static string SpcDgnFlg = "SpcDgnFlg";

    #region GoBlin Shop

    public static string GoblinShopTime = "GoblinShopTime";
    public static string BlackShopTime = "BlackShopTime";

    #endregion

    /// <summary>
    /// MonPartLst and PartMonLst, further down, use the same pieces in opposite order. They are
    /// distinct values.
    /// </summary>
    public static string MonPartLst = "MonPartLst";
	
    public static string Goods = "Goods";
    public static string PFlg = "PFlg";

    public static string TapInfo = "TapInfo";
    public static string TapIdx = "TapIdx";
    public static string AddVal = "AddVal";
    public static string EquiEnterCnt = "EquiEnterCnt";
    public static string WkEnterCnt = "WkEnterCnt";
    public static string TmTwrCnt = "TmTwrCnt";

    public static string StgCnt = "StgCnt";
    public static string CbrFreCnt = "CbrFreCnt";
    
    public static string WinFlg = "WinFlg";

    public static string PvpTk = "PvpTk";

    
    public static string JoinTime = "JoinTime";
	public static string LvPkg = "LvPkg";

    public static string TnbIdx = "TnbIdx";

    public static string NoticeLst = "NoticeLst";

    public static string PmtMtrLst = "PmtMtrLst";
    public static string PmtMtrIdx = "PmtMtrIdx";
    public static string PmtMtrCnt = "PmtMtrCnt";
    public static string PmtMtrGrd = "PmtMtrGrd";
    public static string UpMtrLst = "UpMtrLst";
    public static string UpMtrIdx = "UpMtrIdx";
    public static string UpMtrCnt = "UpMtrCnt";
    public static string MonLst = "MonLst";
    public static string MonIdx = "MonIdx";
    public static string SoStn = "SoStn";
    /// <summary>
    /// PmtRare and PmtPare further down differ by a single letter and are separate values. Mixing
    /// up the two fields still compiles, so take care which one is referenced.
    /// </summary>
    public static string PmtRare = "PmtRare";
    public static string EvIdx = "EvIdx";
    public static string MonLv = "MonLv";
    public static string TrdCnt = "TrdCnt";
    public static string SkLv = "SkLv";

    public static string EquiGrds = "EquiGrds";
    public static string EquiRefs = "EquiRefs";
    public static string EquiRefExp = "EquiRefExp";

    /// <summary>
    /// PmtMtrGrd and PmtMtrGrds differ only by the trailing s, and both exist as separate values.
    /// </summary>
    public static string PmtMtrGrds = "PmtMtrGrds";

    public static string MonExp = "MonExp";
    public static string PmtMtrSlotIdx = "PmtMtrSlotIdx";

    public static string PmtPare = "PmtPare";

    public static string EquiIdx = "EquiIdx";

    public static string RepMonIdx = "RepMonIdx";
    public static string BdIdx = "BdIdx";

    public static string TbnTp = "TbnTp";
    /// <summary>
    /// thumbnails, banner and info are all lowercase, unlike most values here. Case is part of the
    /// value.
    /// </summary>
    public static string thumbnails = "thumbnails";

    public static string TtlFlg = "TtlFlg";

    public static string MonPol = "MonPol";
    public static string UserPols = "UserPols";
    public static string SknNumLst = "SknNumLst";
    public static string ApySknNum = "ApySknNum";

    //web전용
    public static string SpcLst = "SpcLst";
    public static string SvSpcLst = "SvSpcLst";

    public static string GetUserData = "GetUserData";

    #region 자원채취

    public static string CnsmGds = "CnsmGds";
    public static string CnsmGdsptn = "CnsmGdsptn";

    #endregion

    #region 드랍아이템 리스트

    // 포인터 이동 기록 (관련 드랍에 사용)
    public static string ClkList = "ClkList";

    // 드랍 선택권
    public static string RdChoCnt = "RdChoCnt";
    public static string RdChoCheck = "RdChoCheck";
    public static string RdChoList = "RdChoList";
    public static string RdChoSuccess = "RdChoSuccess";
    public static string MaxRdCho = "MaxRdCho";
    public static string RdCho = "RdCho";

    // 보스 드랍 정보
    public static string BossDrop = "BossDrop";

    #endregion

    #region 연계

    public static string RelayDgnRst = "RelayDgnRst";
    public static string ElbaIdx = "ElbaIdx";
    public static string ElbaRsTm = "ElbaRsTm";
    public static string ElbaLst = "ElbaLst";

    public static string MonStatus = "MonStatus";
    public static string ElbaMonStatus = "ElbaMonStatus";

    public static string SntmLoc = "SntmLoc"; // 현재 16진수로 날라옴요. ㅎㅎㅎㅎ

    public static string PartMonLst = "PartMonLst";
    #endregion

    #region 알바
    public static string ComFlg = "ComFlg"; //드랍 받았는지 안 받았는지?
    
    public static string AlbaLst = "AlbaLst";
    public static string StartTime= "StartTime";
    public static string PdTm = "PdTm";
    public static string AlbaHour = "AlbaHour";
    public static string AlbaKind = "AlbaKind";
    public static string PlunderLst = "PlunderLst";

    #endregion
    #region [ 각라]
    public static string DefCnt = "DefCnt";
    public static string RivalPower = "RivalPower";
    public static string LstIdx = "LstIdx";
    public static string MaxHP = "MaxHP";
    /// <summary>
    /// HP is all upper case, while BossHp in the guild group ends in a lowercase p. They are
    /// separate strings.
    /// </summary>
    public static string HP = "HP"; // 체력
    public static string DrClrTk = "DrClrTk"; // 팀의상자
    public static string DrGold = "DrGold"; // 골드
    public static string DrPmtMtr = "DrPmtMtr"; // 승급자료
    public static string DrPmtMtrLst = "DrPmtMtrLst"; // 승급자료 리스트
    public static string DrEqui = "DrEqui"; // 장비
    public static string DrEquiLst = "DrEquiLst";// 장비 리스트
    public static string DrSoStn = "DrSoStn";// 소울스톤
    public static string DrSoStnLst = "DrSoStnLst";// 소울스톤
    public static string GetFlg = "GetFlg";
    public static string DrEtcItLst = "DrEtcItLst"; // 기타아이템 리스트
    public static string FreCmyLst = "FreCmyLst"; // 무료용병 리스트
    public static string DrItLst = "DrItLst";
    public static string AssetIdx = "AssetIdx";


    #region 멀티몬스터
    public static string MonRsCnt = "MonRsCnt";
    public static string BossGrd = "BossGrd";
    #endregion
    public static string FreCmyRstTime = "FreCmyRstTime";
    public static string FreCmyTime = "FreCmyTime";
    public static string WvLst = "WvLst";
    public static string Rnd = "Rnd";
   
    public static string MonLoc = "MonLoc";

    /// <summary>
    /// DrGo, DrGoBell and DrGold share a leading part but are three separate values. Only an exact
    /// comparison tells them apart; a test with StartsWith on DrGo would match all three.
    /// </summary>
    public static string DrGo = "DrGo";
    public static string DrGoBell = "DrGoBell";
    public static string DrAcmPwd = "DrAcmPwd";

    public static string ClrTk = "ClrTk"; // 클리어보상 토큰

    public static string AnySoStn = "AnySoStn"; // 월정액 소울스톤

    public static string HnrCo = "HnrCo";
    public static string PolsCnt = "PolsCnt"; // 폴리모프 개수

    /// <summary>
    /// EtcIt1Idx/EtcIt1Cnt and EtcIt2Idx/EtcIt2Cnt are two numbered pairs. They sit next to the
    /// unnumbered EtcItIdx/EtcItCnt a few lines down, and each is written out in full rather than
    /// built by concatenation.
    /// </summary>
    public static string EtcIt1Idx = "EtcIt1Idx";
    public static string EtcIt1Cnt = "EtcIt1Cnt";
    public static string EtcIt2Idx = "EtcIt2Idx";
    public static string EtcIt2Cnt = "EtcIt2Cnt";

    public static string DlyTm = "DlyTm"; // 지연시간

    public static string EtcItLst = "EtcItLst";
    public static string TarGrd = "TarGrd";
    public static string TarExp = "TarExp";
    public static string EtcItIdx = "EtcItIdx";
    public static string EtcItCnt = "EtcItCnt";


    #endregion

    #region [ 랭킹 던전 ]

    public static string RankBattle = "RankBattle";
    public static string RankName = "RankName";
    public static string FloorName = "FloorName";
    public static string Distribution = "Distribution";

    /// <summary>
    /// Rank is a leading part of both Ranking and RankName. An exact comparison keeps the three
    /// apart, whereas a StartsWith test on Rank would match all of them.
    /// </summary>
    public static string Rank = "Rank";
    public static string Tier = "Tier";
    public static string Ranking = "Ranking";
    public static string RkRsTm = "RkRsTm";
    public static string RkNum = "RkNum";
    public static string MaxScvWin = "MaxScvWin";
    public static string PtnRkInfos = "PtnRkInfos";

    public static string TopRkIdx = "TopRkIdx"; // 상위랭커 닉네임 인덱스
    public static string RkHis = "RkHis";

    public static string WinLose = "WinLose";
    public static string DayRkCnt = "DayRkCnt";
    public static string WinID = "WinID";

    #region [ 상위랭커 15대전 ]
    /// <summary>
    /// The values with 15 mirror the ordinary ranking ones, for example Rk15His beside RkHis and
    /// Ptn15RkInfos beside PtnRkInfos. Each is spelled out separately, so changing one does not
    /// change its counterpart.
    /// </summary>
    public static string User15Rk = "User15Rk";
    public static string Rk15P = "Rk15P";
    public static string Rk15Cnt = "Rk15Cnt";
    public static string Rs15RkCnt = "Rs15RkCnt";
    public static string Rk15RsTm = "Rk15RsTm";
    public static string Ptn15RkInfos = "Ptn15RkInfos";
    public static string Rk15His = "Rk15His";
    #endregion

    #endregion

    #region [ 도전과제 ]

    public static string InitMsnLst = "InitMsnLst";
    public static string MsnLst = "MsnLst";
    /// <summary>
    /// MsnEvLst here and MsnEvList in the event group are two different values. The Lst and List
    /// endings are not interchangeable.
    /// </summary>
    public static string MsnEvLst = "MsnEvLst";
    public static string NextMsnIdx = "NextMsnIdx";
    public static string ExeCnt = "ExeCnt";
    public static string ProcMsnLst = "ProcMsnLst"; //eProcSts

    #endregion

    #region [ 우편함 ]
    public static string PostLst = "PostLst";
    public static string PostLastTime = "PostLastTime"; // 우편 리스트 최신화
    public static string SoStnLog = "SoStnLog";
    #endregion

    // 랭킹정보
    public static string RnRkLst = "RnRkLst";
    public static string MyRk = "MyRk"; // 나의 랭킹
    public static string MyRkVal = "MyRkVal";

    // 아이템 리스트
    public static string ItemLst = "ItemLst";

    #region [ 상점 ]

    public static string RsCnt = "RsCnt";
    public static string BuyItCnt = "BuyItCnt";
    public static string ShopTp = "ShopTp";
    public static string ShopIdx = "ShopIdx";
    /// <summary>
    /// Buyflg ends in a lowercase flg, unlike PFlg, WinFlg, GetFlg and the other Flg values. It has
    /// to be used exactly as written.
    /// </summary>
    public static string Buyflg = "Buyflg";

    public static string VwCh = "VwCh";
    #endregion

    public static string MulNum = "MulNum";
    public static string GoldFreeTime = "GoldFreeTime";
    public static string GoBellFreeTime = "GoBellFreeTime";
    public static string GoldTwTk = "GoldTwTk";
    #region [ 가챠 ]
    public static string Gage = "Gage";
    public static string GageFlag = "GageFlag";
    public static string SaleDrawGoBell = "SaleDrawGoBell";
    public static string FirstDrawItem = "FirstDrawItem";
    public static string MonEv4GageTm = "MonEv4GageTm";
    public static string SelTime = "SelTime";
    public static string SelCnt = "SelCnt";

    #endregion

    /// <summary>
    /// EventEtime and Event_Etime in the next group differ only by the underscore and are distinct
    /// strings. The underscored Event_Stime, Event_Etime, Event_SDay and Event_EDay form their own
    /// set.
    /// </summary>
    public static string EventEtime = "EventEtime";
    public static string EventLst = "EventLst";

    #region [ 채팅 ]
    public static string ChatTp = "ChatTp";
    public static string ChatBlcLst = "ChatBlcLst";
    public static string SndUserID = "SndUserID";
    public static string Msg = "Msg";
    /// <summary>
    /// Freechatcnt is lowercase after its first letter, unlike FreeRsCnt and the other count
    /// values. The casing is part of the value.
    /// </summary>
    public static string Freechatcnt = "Freechatcnt";
    public static string BlcClrTp = "BlcClrTp";
    public static string BlcClrUserID = "BlcClrUserID";
    #endregion
    #region [ 이벤트 ]
    /// <summary>
    /// GwEvt is followed by GwEvt2 to GwEvt6. There is no GwEvt1 value, so the first entry of the
    /// series is the bare name.
    /// </summary>
    public static string GwEvt = "GwEvt";
    public static string GwEvt2 = "GwEvt2";
    public static string GwEvt3 = "GwEvt3";
    public static string GwEvt4 = "GwEvt4";
    public static string GwEvt5 = "GwEvt5";
    public static string GwEvt6 = "GwEvt6";
    public static string UserGwFlg = "UserGwFlg";
    public static string Event_Stime = "Event_Stime";
    public static string Event_Etime = "Event_Etime";


    public static string banner = "banner";

    public static string MsnIdx = "MsnIdx";
    public static string RwdMsnIdx = "RwdMsnIdx";


    public static string EvTitCd = "EvTitCd";
    public static string EvTxt = "EvTxt";

    public static string LgnEvLst = "LgnEvLst";
    public static string MsnEvList = "MsnEvList";
    public static string InitEvMsnLst = "InitEvMsnLst";
    public static string FirstBuyRwdLst = "FirstBuyRwdLst";
    public static string NumItemLst = "NumItemLst";
    /// <summary>
    /// remainCnt begins with a lowercase letter, as does totGudP in the guild group. Changing
    /// either value to PascalCase would produce a different string.
    /// </summary>
    public static string remainCnt = "remainCnt";
    public static string ChgItemLst = "ChgItemLst";
    public static string ChgEvCnt = "ChgEvCnt";
    public static string BuyItemLst = "BuyItemLst";


    public static string SysConEvList = "SysConEvList";


    public static string BufEvtLst = "BufEvtLst";

    #endregion

    #region [이벤트 - WebEvntData]
    public static string BufTp = "BufTp";


    // 각라
    public static string AdDrR = "AdDrR";

    //단어 이벤트
    public static string WrdIdx = "WrdIdx";


    //일일이벤트 오픈정보
    public static string OpenUserLv = "OpenUserLv";
    public static string OpenVIPLv= "OpenVIPLv";


    // 패키지
    public static string PkgEvLst = "PkgEvLst";

    // 업적출석(PC WebOper)
    public static string RwdUpEvtLst = "RwdUpEvtLst";
    public static string Event_SDay = "Event_SDay";
    public static string Event_EDay = "Event_EDay";
    #endregion

    public static string BufLst = "BufLst";

    // 2016-01-26 : 업적
    public static string AchiLst = "AchiLst";
    public static string AchiIdx = "AchiIdx";
    public static string RwdAchiIdx = "RwdAchiIdx";


    #region [ 길드 ]
    public static string PtnGudIdx = "PtnGudIdx";
    public static string PtnGudLv = "PtnGudLv";
    public static string TotDayGudP = "TotDayGudP";
    public static string TotGetGudP = "TotGetGudP";
    public static string TotLosGudP = "TotLosGudP";

    public static string RaidWeekRkLst = "RaidWeekRkLst";

    public static string GudLst = "GudLst";
    public static string GudInfo = "GudInfo";
    public static string GudIdx = "GudIdx";
    public static string GudNm = "GudNm";

    public static string GudRk = "GudRk";
    public static string GudFPRk = "GudFPRk";
    /// <summary>
    /// GudRkFlg, like FreeRsCnt and several other entries, has no space before the equals sign.
    /// Spacing has no effect on the value.
    /// </summary>
    public static string GudRkFlg= "GudRkFlg";
    public static string GudRkTk = "GudRkTk";
    public static string RsGudRkTk = "RsGudRkTk";

    public static string GudP = "GudP";
    public static string GetGudP = "GetGudP";
    /// <summary>
    /// totGudP, GudP, GetGudP and TotGetGudP are four separate values. totGudP starts in lowercase
    /// while TotGetGudP starts in upper case.
    /// </summary>
    public static string totGudP = "totGudP";

    public static string GudUserID = "GudUserID";
    public static string Sub1UserID = "Sub1UserID";
    public static string Sub2UserID = "Sub2UserID";
    public static string NowJoinFlg = "NowJoinFlg";
    public static string MinUserLv = "MinUserLv";
    public static string GudDec = "GudDec";
    public static string GudNoti = "GudNoti";
    public static string GudMemLst = "GudMemLst";

    public static string GuildCrtCost = "GuildCrtCost";
    public static string GudAppUserLst = "GudAppUserLst";

    /// <summary>
    /// DisPatchTime and DspTm are distinct values. The upper-case P in the middle of DisPatchTime
    /// is part of the string.
    /// </summary>
    public static string DisPatchTime = "DisPatchTime";
    public static string DspTm = "DspTm";
    public static string GudWspP = "GudWspP";

    public static string EncgLst = "EncgLst";
    public static string MatchBldAlcLst = "MatchBldAlcLst";
    public static string GudMonNum = "GudMonNum";


    public static string VgdInfo = "VgdInfo";
    public static string PtnNum = "PtnNum";
    public static string GudMonFP = "GudMonFP";
    public static string VgdLst = "VgdLst";
    public static string AllVgdLst = "AllVgdLst";

    public static string GudPtnInfo = "GudPtnInfo";

    public static string AttData = "AttData";
    public static string DefData = "DefData";

    public static string RefBlkCo = "RefBlkCo";

    public static string WtLst = "WtLst";
    public static string BefDate = "BefDate";
    public static string NxtDate = "NxtDate";

    public static string GudExp = "GudExp";
    public static string GudLv = "GudLv";

    public static string IsTodayJoinGuild = "IsTodayJoinGuild";
    public static string GudMemExp = "GudMemExp";

    public static string MyGudLv = "MyGudLv";
    public static string MyGudExp = "MyGudExp";

    public static string RaidEnterCnt = "RaidEnterCnt";
    public static string ClrStgIdx = "ClrStgIdx";
    public static string OpenStgIdx = "OpenStgIdx";
    public static string BossHp = "BossHp";
    public static string RaidUserID = "RaidUserID";
    public static string SetStgIdx = "SetStgIdx";
    public static string RaidDmg = "RaidDmg";
    public static string RaidDmgLst = "RaidDmgLst";
    public static string RaidBoss = "RaidBoss";
   
    public static string RaidRkLst = "RaidRkLst";
    public static string RevWspHis = "RevWspHis";


    public static string EncgKind = "EncgKind";
    public static string EncgTm = "EncgTm";

    public static string RaidInfoLst = "RaidInfoLst";
    public static string RaidWeekBossEndDate = "RaidWeekBossEndDate";

    public static string ApprntLst = "ApprntLst";
    public static string ApprntInfo = "ApprntInfo";
	public static string ApprntHis= "ApprntHis";
    // 게시판
    public static string MyBrdInfo = "MyBrdInfo";
    public static string BstLst = "BstLst";
    public static string MyBrd = "MyBrd";
    public static string BrdLst = "BrdLst";
    public static string ItrInfo = "ItrInfo";
    /// <summary>
    /// In_Date is one of the few values with an underscore, and it is kept as spelled.
    /// </summary>
    public static string In_Date = "In_Date";
    public static string BrdIdx = "BrdIdx";
    public static string NcNum = "NcNum";
    public static string BadNum = "BadNum";
    public static string InsBstFlg = "InsBstFlg";


    public static string LastOcptGudLst = "LastOcptGudLst";
    public static string OcptRkRwdTm = "OcptRkRwdTm";
    public static string OcptGudIdx = "OcptGudIdx";
    public static string AdBlkCo = "AdBlkCo";
    public static string MyOcptRkVw = "MyOcptRkVw";
    public static string MyStgClrCnt = "MyStgClrCnt";
    public static string OcptRkLst = "OcptRkLst";
    public static string LastOcptRkLst = "LastOcptRkLst";
    public static string OcptRkVw = "OcptRkVw";
    public static string StgClrCnt = "StgClrCnt";

    public static string UserReqInfos = "UserReqInfos"; //신청하기 목록정보
    public static string ReqInfosLst = "ReqInfosLst"; //확인 목록정보
    public static string ReqIdx = "ReqIdx";
    public static string ReqFlg = "ReqFlg";
    public static string ReqDate = "ReqDate";
    public static string ClrNkNm = "ClrNkNm";

    public static string UserRk = "UserRk";

    public static string RkLstCnt = "RkLstCnt";
    public static string UserTotalDmg = "UserTotalDmg";
    public static string UserTodayDmg = "UserTodayDmg";

	/// <summary>
	/// UserTodayAttackedMonIdxs is indented with a tab like a few other lines. The indentation has
	/// no effect on the value.
	/// </summary>
	public static string UserTodayAttackedMonIdxs = "UserTodayAttackedMonIdxs";


    #endregion

    // 2016-02-16 월드 보스 (공통)
    public static string RewardWorldBossDMG = "RewardWorldBossDMG";
    /// <summary>
    /// WorldBossHp, BossHp and HP are three independent values, even though all of them end in an
    /// HP-like suffix.
    /// </summary>
    public static string WorldBossHp = "WorldBossHp";
    public static string WorldBossDmg = "WorldBossDmg";
    public static string WorldBossDmgK = "WorldBossDmgK";
    /// <summary>
    /// WorldbBossTodayRewardDmg has a lowercase b between World and Boss. A text search for
    /// WorldBoss, in either case, does not find this entry.
    /// </summary>
    public static string WorldbBossTodayRewardDmg = "WorldbBossTodayRewardDmg";
    public static string WorldBossBuffInfo = "WorldBossBuffInfo";
    public static string WorldBossNextApperDay = "WorldBossNextApperDay";
    public static string WorldBossInfo = "WorldBossInfo";
    public static string WrdBosLstAttacker = "WrdBosLstAttacker";
    public static string WorldBossRkLst = "WorldBossRkLst";
    public static string WorldBossLstRkLst = "WorldBossLstRkLst";

    public static string Alchemys = "Alchemys";
    public static string WearAlchemys = "WearAlchemys";
    public static string AcmPwd= "AcmPwd";
    /// <summary>
    /// AlchemyBagSize is the only field whose value differs from its name. It holds "AcmBagSize",
    /// which shares the Acm start of AcmPwd and DrAcmPwd, so searching the source for the value
    /// will not turn up the field name.
    /// </summary>
    public static string AlchemyBagSize= "AcmBagSize";

    #region [ 콘티넌스 ]

    // 2016-02-22 콘티넌스
    public static string BldCls = "BldCls";
    public static string PerBldP = "PerBldP";
    public static string BldP = "BldP";
    public static string AddBldP = "AddBldP";
    public static string BldRk = "BldRk";
    public static string BldClassNumLst = "BldClassNumLst";
    public static string BldRkCnt = "BldRkCnt";
    /// <summary>
    /// BldRkCntaTime has a lowercase a after Cnt, like WtBellatime. The value is kept exactly as
    /// written.
    /// </summary>
    public static string BldRkCntaTime = "BldRkCntaTime";
    public static string RsBldRkCnt = "RsBldRkCnt";
    public static string BldClsUpFlg = "BldClsUpFlg";
    public static string BldWeeklyRewardTime = "BldWeeklyRewardTime";
    public static string BldMonthlyRewardTime = "BldMonthlyRewardTime";
    public static string BldClsWin = "BldClsWin";
    public static string RwdWtBell = "RwdWtBell";
    public static string RwdPol = "RwdPol";
    #endregion

    public static string MonFP = "MonFP";

    public static string CtnWins = "CtnWins";
    public static string CtnWinsPoint = "CtnWinsPoint";

    /// <summary>
    /// ChallengeTowerRubyCnt near the top of the class belongs to the same spelled-out
    /// ChallengeTower set as these values. Only its position in the file differs.
    /// </summary>
    public static string ChallengeTowerRsTm = "ChallengeTowerRsTm";
    public static string ChallengeTowerStgLst = "ChallengeTowerStgLst";
    public static string ChallengeTowerEnterCnt = "ChallengeTowerEnterCnt";
    public static string ChallengeTowerRsCnt = "ChallengeTowerRsCnt";
    public static string SlotNum = "SlotNum";
    public static string ChallengeTowerShopBuySlotLst = "ChallengeTowerShopBuySlotLst";

    // 보상
    public static string RwdItTp = "RwdItTp";
    public static string RwdItIdx = "RwdItIdx";
    public static string RwdItNum = "RwdItNum";

    // 전투로그
    public static string PtnRepMonIdx= "PtnRepMonIdx";
    public static string PtnBldCls= "PtnBldCls";
    public static string PtnBldP= "PtnBldP";
    public static string PtnID = "PtnID";
    public static string PtnNkNm = "PtnNkNm";
    public static string PtnMonFP = "PtnMonFP";
    public static string PtnSerIdx = "PtnSerIdx";
    public static string SerIdx= "SerIdx";

    public static string BldsHis = "BldsHis";
    public static string AtdEvLst= "AtdEvLst";
    /// <summary>
    /// AtdEvIdx is the last entry. Because nothing depends on field order, new values can be placed
    /// anywhere in the class.
    /// </summary>
    public static string AtdEvIdx = "AtdEvIdx";
}
