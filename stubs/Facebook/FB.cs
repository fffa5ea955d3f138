// Stand-in for the Facebook SDK (Facebook.Unity): Init finishes at the next frame and calls back;
// ActivateApp only prints a line, as nothing is sent anywhere.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate ();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init (InitDelegate onInitComplete)
		{
			Host.Later (() => {
				IsInitialized = true;
				onInitComplete?.Invoke ();
			});
		}

		public static void ActivateApp ()
		{
			Debug.Log ("FB.ActivateApp");
		}
	}
}
