// Stand-in for Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): signs in a locally generated id; achievement UI is logged.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		const string UserIdKey = "GPGSStandIn.UserId";
		static PlayGamesPlatform instance;
		string userId;

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public void Authenticate(Action<bool> callback)
		{
			userId = PlayerPrefs.GetString(UserIdKey, string.Empty);
			if (string.IsNullOrEmpty(userId))
			{
				userId = "g" + Guid.NewGuid().ToString("N").Substring(0, 20);
				PlayerPrefs.SetString(UserIdKey, userId);
				PlayerPrefs.Save();
			}
			Debug.Log("[GPGS] Authenticate -> " + userId);
			if (callback != null) callback(true);
		}

		public bool IsAuthenticated()
		{
			return !string.IsNullOrEmpty(userId);
		}

		public string GetUserId()
		{
			return userId ?? string.Empty;
		}

		public void SignOut()
		{
			userId = null;
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[GPGS] ShowAchievementsUI");
		}
	}
}
