/*
 * Declares login channel IDs and a login manager singleton on UI_SingleTone; Init calls PrepInit,
 * and LoginNetClose calls c2s_ConnectCheck with the click flag set.
 */
using System;
using System.Security.Cryptography;
using PROTOCOL;
using UnityEngine.SceneManagement;

using UnityEngine;
using UnityEngine.UI;
using LitJson;


public enum LgnChnID
{
    None = 0,     // 없음
    SandBox = 1,   // 샌드박스
    GPGS = 2,//google
    GameCenter = 3,//apple
    FB = 4,//facebook
    /// <summary>
    /// Guest uses 99, apart from the consecutive values 0 to 4.
    /// </summary>
    Guest = 99
}



public class LogInMgr : UI_SingleTone<LogInMgr>
{
    /// <summary>
    /// The protected constructor stops other code from creating instances with new.
    /// </summary>
    protected LogInMgr() { }

    GuestData guest;

    GuestData guestInfo;

    public void Init()
    {
        PrepInit();
        
    }

    void PrepInit()
    {
       
      
    }



    #region  View Func.


    public void LoginNetClose()
    {
        c2s_ConnectCheck(true);
    }

    #endregion

    #region Net Func.


    /// <summary>
    /// 세션 체크   ///    bClick >>   누른경우 
    /// </summary>
    public void c2s_ConnectCheck(bool bClick = false)
    {
    }

    /// <summary>
    /// 비밀번호 체크
    /// </summary>
    public void c2s_LogInCheck()
    {

    }

    #endregion
}
