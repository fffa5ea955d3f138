// Stand-in for the OneSignal push plug-in: it reports, at the next frame, a player id (a new Guid,
// kept for the run) and a random hex push token. No notification ever arrives.
using System;
using System.Security.Cryptography;
using UnityEngine;

public class OneSignal
{
	public enum OSInFocusDisplayOption
	{
		Notification
	}

	public delegate void NotificationOpened (OSNotificationOpenedResult result);

	public delegate void IdsAvailableCallback (string playerID, string pushToken);

	static string playerId;
	static string pushToken;

	public static Builder StartInit (string appId)
	{
		return new Builder ();
	}

	public static void IdsAvailable (IdsAvailableCallback callback)
	{
		if (playerId == null) {
			playerId = Guid.NewGuid ().ToString ();
			pushToken = Convert.ToHexString (RandomNumberGenerator.GetBytes (32)).ToLowerInvariant ();
		}
		Host.Later (() => callback?.Invoke (playerId, pushToken));
	}

	public class Builder
	{
		internal Builder ()
		{
		}

		public Builder InFocusDisplaying (OSInFocusDisplayOption display)
		{
			return this;
		}

		/// <summary>Kept by nobody: no notification is ever opened here.</summary>
		public Builder HandleNotificationOpened (NotificationOpened handler)
		{
			return this;
		}

		public void EndInit ()
		{
		}
	}
}

public class OSNotificationOpenedResult
{
	public OSNotificationAction action;
}

public class OSNotificationAction
{
	public string actionID;
}
