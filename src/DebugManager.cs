using UnityEngine;
using System.Text;

//테스트를 위한 버전을 쉽게 만들기 위한 클래스
public class DebugManager : MonoBehaviour {
	public GameObject DebugTextObj;

	int SaveIndexCheck = 0;
	bool  m_bDebugFlag = false;

	int m_nXIndex;				//가로 인덱스
	int m_nYIndex;				//세로 인덱스

	StringBuilder Password = new StringBuilder (24);

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

		DebugPassCheck ();
	}

	/// <summary>
	/// Splits the screen into a 3x3 grid numbered 1..9 row by row from the bottom-left, since mouse
	/// y grows upward. Example: middle column, top row gives 1 + 6 + 1 = 8.
	/// </summary>
	int GetTouchIndex()
	{

		m_nXIndex =( int)Input.mousePosition.x / (Screen.width / 3);
		m_nYIndex = (int)Input.mousePosition.y / (Screen.height / 3)*3;

		return m_nXIndex+ m_nYIndex +1;

	}

	void DebugPassCheck()
	{
		if (Input.GetMouseButton (0)) {
			int nNum = GetTouchIndex ();

			// A digit is recorded only when the touch enters a different cell, so holding in one
			// cell adds a single digit.
			if (nNum != 0 && SaveIndexCheck != nNum) {
				SaveIndexCheck = nNum;

				// The sequence is capped at 13 digits.
				if (Password == null || Password.Length< 13)
					Password.Append (SaveIndexCheck);
			}
		}
		else
		{
			// On release, the collected sequence is checked once and then cleared.
			if( SaveIndexCheck != 0)
			{
				if( Password.Length >= 3 )		//3 미만은 의미없는 스트링
				{
					string Str = Password.ToString ();

					if (Str == "789632147852") {				//채널인 선택
						GameData.Debug_ChannelIn = true;
						m_bDebugFlag = true;
					}
					// The other patterns take effect only after the first pattern has set
					// m_bDebugFlag, which stays set for the life of this component.
					if (m_bDebugFlag) {
						if (Str == "9874123") {					//채널인 선택

							GameData.Debug_ChannelIn = true;
						}
						else if (Str == "7412369") {				//버전 선택
							GameData.Debug_VersionIn = true;
						}
						else if (Str == "789852") {				//텍스트 유무 보기..
							TextData.debug = true;
						}
						else if( Str== "987412321456")			//튜토리얼 넘어가기
						{
							TutoManager.instance.TutoEnd();
						}
				   }	
				}

				Password.Remove (0, Password.Length);

				SaveIndexCheck = 0;
			}
		}
	}
}
