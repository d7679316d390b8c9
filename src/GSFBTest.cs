/*
 * Draws an immediate-mode test menu for the Facebook SDK. Before the SDK is initialized only an
 * init button appears. Once FB.IsInitialized is true, OnGUI shows the login state and login and
 * logout buttons. A successful login callback passes FB.UserId through the success handlers into
 * userID, which OnGUI then shows as an extra button; logout clears it.
 */
using UnityEngine;


public class GSFBTest : MonoBehaviour
{
    /// <summary>
    /// Null or empty hides the id button in OnGUI.
    /// </summary>
    string userID;
    void Start()
    {
       
    }



    public bool isFBInitialized
    {
        get { return FB.IsInitialized; }
    }

    private void OnFBInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    private void OnFBHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }
    
    void Update()
    {

    }

    /// <summary>
    /// An error string takes precedence; with no error but no logged-in user, the result is treated
    /// as a cancelled login.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            FBLoginFail("Error Response:\n" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            FBLoginFail("Login cancelled by Player");
        }
        else
        {
            FBLoginSucess("Login was successful!");
        }
    }

    void CallFBLogout()
    {
        FB.Logout();
    }

    //페이스북 Create Dialog 눌러서 로그인창까지는 왔는데, X 버튼을 누르고 창닫았을때 콜백
    //https://developers.facebook.com/docs/unity/reference/current/FB.Login
    void FBLoginFail(string _param)
    {
        Debug.Log("FBLoginFail " + _param);
    }

    //로그인이 성공했다는 콜백
    void FBLoginSucess(string _param)
    {
        Debug.Log("FBLoginSucess UserID" + FB.UserId);
        FBUserInfoSucess(FB.UserId);
    }

    //유저의 고유 아이디를 UserID 에 넣으세요
    void FBUserInfoSucess(string _param)
    {
        Debug.Log("FBUserInfoSucess " + _param);
        userID = _param;
    }

    void FBUserInfoNickName(string _param)
    {
        Debug.Log("FBUserInfoSucess " + _param);
        userID = _param;
    }

    void FBUserInfoFail(string _param)
    {
        Debug.Log("FBUserInfoFail " + _param);
    }

    void OnGUI()
    {
        if (isFBInitialized)
        {
            // Buttons are half the screen wide, start 200 pixels left of center and stack in
            // 100-pixel steps; on an 800-pixel-wide screen each spans x 200 to 600.
            if (GUI.Button(new Rect(Screen.width / 2 - 200, 50, Screen.width / 2, 100), "isLogin = " + FB.IsLoggedIn))
            {
                
            }
            
            if (GUI.Button(new Rect(Screen.width / 2 - 200, 150, Screen.width / 2, 100), "FBLogIn"))
            {
                Debug.Log("FBLogin Start");
                FB.Login("public_profile,email", LoginCallback);
            }
            
            if (GUI.Button(new Rect(Screen.width / 2 - 200, 250, Screen.width / 2, 100), "FBLogOut"))
            {
                Debug.Log("FBLogout Start");
                // Clearing the id here hides the id button on the next OnGUI pass.
                userID = null;
                FB.Logout();
            }
            
            if (!string.IsNullOrEmpty(userID))
            {
                if (GUI.Button(new Rect(Screen.width / 2 - 200, 350, Screen.width / 2, 100), userID))
                {
                    
                }
            }
            
        }
        else
        {
            if (GUI.Button(new Rect(Screen.width / 2 - 200, 50, Screen.width / 2, 100), "FBInit"))
            {
                // Once init finishes, the next OnGUI pass switches to the logged-in menu.
                FB.Init(OnFBInitComplete, OnFBHideUnity);
                Debug.Log("FB Init Start");
            }
        }
    }
}
