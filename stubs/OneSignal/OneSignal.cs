// Stand-in for the OneSignal push plug-in: after EndInit it reports, at the next frame, a player id
// (a new Guid, kept for the run) and a random hex push token. No notification ever arrives.
using System;
using System.Collections.Generic;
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

	static bool initialized;
	static string playerId;
	static string pushToken;
	static readonly List<IdsAvailableCallback> waiting = new List<IdsAvailableCallback> ();

	public static Builder StartInit (string appId)
	{
		return new Builder ();
	}

	/// <summary>Reports the ids at the next frame, or at the frame after EndInit if that has not run yet.</summary>
	public static void IdsAvailable (IdsAvailableCallback callback)
	{
		if (initialized) {
			Report (callback);
		} else {
			waiting.Add (callback);
		}
	}

	static void Report (IdsAvailableCallback callback)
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
			initialized = true;
			foreach (IdsAvailableCallback callback in waiting) {
				Report (callback);
			}
			waiting.Clear ();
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
