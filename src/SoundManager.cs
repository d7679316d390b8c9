using UnityEngine;

/// <summary>
/// SM : Sound Manager
/// </summary>

public partial class SoundManager : MonoBehaviour
{

    //스킬 일반공격
    public static string US_Natk = "Natk";

    //메인 스킬
    public static string US_MainSk = "MainSk";

    //유닛 죽음
    public static string US_Die = "Die";

    //유닛 피격
    public static string US_Hit = "Hit";

    //기본 스킬 1 ~ 7
    public static string[] US_Sk =
    {
        "Sk1", "Sk2", "Sk3", "Sk4", "Sk5", "Sk6", "Sk7"
    };

    //보스 등장
    public static string US_Enter = "Enter";

    /// <summary>
    /// Cached scene instance; the first access after it is cleared searches the scene again with
    /// FindObjectOfType, and returns null when no SoundManager exists.
    /// </summary>
    private static SoundManager sndMain = null;
	public static SoundManager instance {
		get {
			if( sndMain == null )
				sndMain = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			return sndMain;
		}
	}

    /// <summary>
    /// Clearing the cache on quit keeps later calls from reaching a destroyed instance.
    /// </summary>
    public void OnApplicationQuit()
    {
        sndMain = null;
    }
}
