using UnityEngine;

/// <summary>
/// The platform's guest account: one local id a device, made on the first guest sign-in and kept
/// in PlayerPrefs.
/// </summary>
public class GuestData
{
	const string GuestIDKey = "GuestID";

	public string guestID;

	public static GuestData load()
	{
		GuestData data = new GuestData();
		data.guestID = PlayerPrefs.GetString(GuestIDKey);
		if (string.IsNullOrEmpty(data.guestID))
		{
			data.guestID = "G" + NativeBinding.getCUID();
			PlayerPrefs.SetString(GuestIDKey, data.guestID);
		}
		return data;
	}
}
