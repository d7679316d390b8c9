using UnityEngine;

/// <summary>
/// Developer log shorthands (free company screens); they write to the engine log.
/// </summary>
public static class Debug_Jy
{
	public static void Log(object _msg)
	{
		Debug.Log(_msg);
	}

	public static void LogError(object _msg)
	{
		Debug.LogError(_msg);
	}
}
