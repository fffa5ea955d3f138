// Stand-in for the Unity engine (UnityEngine): math, time, input, 2D physics, prefs, resources,
// web requests and the device's services, as far as the game's scripts call them. Screen = world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public static readonly Vector3 one = new Vector3 (1, 1, 1);

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude => x * x + y * y + z * z;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 delta = target - current;
			float distance = (float)Math.Sqrt (delta.sqrMagnitude);
			return distance <= maxDistanceDelta || distance == 0 ? target : current + delta * (maxDistanceDelta / distance);
		}
	}

	public static class Mathf
	{
		public static float Round (float f) => (float)Math.Round (f, MidpointRounding.ToEven);
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		/// <summary>An int from min to max - 1.</summary>
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogException (Exception exception) => Console.Error.WriteLine (exception);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds in this stub, however long a frame takes; in Unity it is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get; } = 0.02f;
		public static float time { get; internal set; }
	}

	public static class Input
	{
		/// <summary>Set by the host before it sends a mouse message.</summary>
		public static Vector3 mousePosition;
	}

	public class Camera : Behaviour
	{
		public static Camera main { get; } = new Camera ();

		/// <summary>
		/// Returns the point unchanged in this stub, so screen and world coordinates are the same;
		/// Unity maps it through the camera's projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 position) => position;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask mask) => mask.value;
		public static implicit operator LayerMask (int value) => new LayerMask { value = value };
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
	}

	public class Rigidbody2D : Component
	{
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float fraction;
		public Transform transform;
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled BoxCollider2D on the mask's layers that the segment meets.</summary>
		public static RaycastHit2D Linecast (Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D { fraction = float.MaxValue };
			Vector2 d = end - start;
			foreach (GameObject go in Host.Objects.Where (o => (layerMask & (1 << o.layer)) != 0)) {
				// Only BoxCollider2D is tested here, as an axis-aligned box of its size centred on
				// the object's position; unlike Unity, other collider shapes, the collider's
				// offset and the object's scale and rotation play no part.
				foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D> ().Where (b => b.enabled)) {
					Vector2 centre = go.transform.position;
					float enter = 0, exit = 1;
					bool missed = false;
					for (int axis = 0; axis < 2 && !missed; axis++) {
						float s = axis == 0 ? start.x : start.y;
						float dir = axis == 0 ? d.x : d.y;
						float min = (axis == 0 ? centre.x : centre.y) - (axis == 0 ? box.size.x : box.size.y) / 2;
						float max = min + (axis == 0 ? box.size.x : box.size.y);
						if (dir == 0) {
							missed = s < min || s > max;
						} else {
							float t1 = (min - s) / dir, t2 = (max - s) / dir;
							enter = Math.Max (enter, Math.Min (t1, t2));
							exit = Math.Min (exit, Math.Max (t1, t2));
							missed = enter > exit;
						}
					}
					if (!missed && enter < best.fraction) {
						best = new RaycastHit2D { point = start + d * enter, fraction = enter, transform = go.transform };
					}
				}
			}
			return best.transform == null ? new RaycastHit2D () : best;
		}
	}

	/// <summary>Kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static string FilePath => Path.Combine (Application.persistentDataPath, "prefs.json");

		static Dictionary<string, JsonElement> Values {
			get {
				if (loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = File.Exists (FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (FilePath)) : new Dictionary<string, JsonElement> ();
				}
				return values;
			}
		}

		static void Set (string key, object value)
		{
			Values [key] = JsonSerializer.SerializeToElement (value);
			Directory.CreateDirectory (Application.persistentDataPath);
			// Writes the file on every set, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllText (FilePath, JsonSerializer.Serialize (values));
		}

		public static bool HasKey (string key) => Values.ContainsKey (key);
		public static int GetInt (string key, int defaultValue) => Values.TryGetValue (key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32 () : defaultValue;
		public static string GetString (string key, string defaultValue) => Values.TryGetValue (key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString () : defaultValue;
		public static void SetInt (string key, int value) => Set (key, value);
		public static void SetString (string key, string value) => Set (key, value);
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public enum TextureFormat
	{
		RGB24,
	}

	public class Texture2D : Object
	{
		byte[] data = new byte[0];

		public Texture2D (int width, int height)
		{
		}

		public Texture2D (int width, int height, TextureFormat format, bool mipChain)
		{
		}

		/// <summary>
		/// The bytes are kept as they are, not decoded: any non-empty array counts as loaded, where
		/// Unity returns false for data that is not an image; EncodeToPNG then gives back the same
		/// bytes.
		/// </summary>
		public bool LoadImage (byte[] data)
		{
			this.data = data;
			return data.Length > 0;
		}

		public byte[] EncodeToPNG () => data;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>The device's speaker is not here: a clip plays silently.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot (AudioClip clip)
		{
		}
	}

	/// <summary>Reads Resources/ beside the game's assembly: .txt as TextAsset, .png as Sprite.</summary>
	public static class Resources
	{
		public static Object Load (string path) => Load<Object> (path);

		public static T Load<T> (string path) where T : Object
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (File.Exists (file + ".txt")) {
				return new TextAsset { name = path, text = File.ReadAllText (file + ".txt") } as T;
			}
			if (File.Exists (file + ".png")) {
				Texture2D texture = new Texture2D (2, 2) { name = path };
				texture.LoadImage (File.ReadAllBytes (file + ".png"));
				return typeof (T) == typeof (Texture2D) ? texture as T : new Sprite { name = path, texture = texture } as T;
			}
			return null;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		IPhonePlayer,
		Android,
	}

	public static class Application
	{
		/// <summary>
		/// Settable in this stub, unlike Unity's read-only property; PlayerPrefs rereads its file
		/// when this changes.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine (AppContext.BaseDirectory, "persistent");
		/// <summary>
		/// Always Android here, wherever the stub runs; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string identifier => "com.example.slidingblocks";

		public static void OpenURL (string url) => Console.WriteLine ("Application.OpenURL " + url);

		/// <summary>Nothing is rendered here, so the capture is only reported.</summary>
		public static void CaptureScreenshot (string path) => Console.WriteLine ("Application.CaptureScreenshot " + path);
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine's name in this stub, not a device identifier as Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	public static class Handheld
	{
		public static void StartActivityIndicator ()
		{
		}

		public static void StopActivityIndicator ()
		{
		}
	}

	/// <summary>There is no Java side here: each call is printed.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject (string className, params object[] args)
		{
			this.className = className;
		}

		public void Call (string methodName, params object[] args)
		{
			Console.WriteLine ("AndroidJava " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
		}

		public override string ToString () => className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className)
		{
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject (className + "." + fieldName);
		}
	}

	/// <summary>A blocking request through HttpClient, which honours http_proxy and https_proxy.
	/// Beside the system's roots, the server stand-in's own certificate for server.example, which it
	/// keeps in the temp folder, is trusted; host names are checked as ever.</summary>
	public class WWW
	{
		static readonly string standInCertificate = Path.Combine (Path.GetTempPath (), "server.example.pfx");

		static bool Trusted (HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return errors == SslPolicyErrors.None || errors == SslPolicyErrors.RemoteCertificateChainErrors && File.Exists (standInCertificate)
				&& certificate.Thumbprint == X509CertificateLoader.LoadPkcs12FromFile (standInCertificate, null).Thumbprint;
		}

		public readonly byte[] bytes = new byte[0];
		public readonly string text = string.Empty;
		public readonly string error;

		public WWW (string url) : this (url, null)
		{
		}

		public WWW (string url, WWWForm form)
		{
			try {
				using (HttpClient client = new HttpClient (new HttpClientHandler { ServerCertificateCustomValidationCallback = Trusted }) { Timeout = TimeSpan.FromSeconds (10) }) {
					HttpResponseMessage response = form == null ? client.GetAsync (url).Result : client.PostAsync (url, new FormUrlEncodedContent (form.fields)).Result;
					bytes = response.Content.ReadAsByteArrayAsync ().Result;
					text = Encoding.UTF8.GetString (bytes);
					if (!response.IsSuccessStatusCode) {
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				error = e.GetBaseException ().Message;
			}
		}

		public void LoadImageIntoTexture (Texture2D texture) => texture.LoadImage (bytes);

		public void Dispose ()
		{
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value) => fields.Add (new KeyValuePair<string, string> (fieldName, value));
		public void AddField (string fieldName, int i) => AddField (fieldName, i.ToString ());
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);

	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener (UnityAction call) => calls += call;
		public void Invoke () => calls?.Invoke ();
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;

		public void SetNativeSize ()
		{
		}
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
	}

	public struct Scene
	{
		public string name;
	}

	/// <summary>LoadScene takes effect at the end of the frame: the old scene's objects are
	/// destroyed, then sceneLoaded lets the host build the new one.</summary>
	public static class SceneManager
	{
		static string active = string.Empty;
		static string pending;

		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene (string sceneName) => pending = sceneName;

		public static Scene GetActiveScene () => new Scene { name = active };

		internal static void LoadPending ()
		{
			if (pending == null) {
				return;
			}
			foreach (GameObject go in Host.objects.Where (o => o.transform.parent == null && !o.persistent).ToList ()) {
				go.DestroyNow ();
			}
			active = pending;
			pending = null;
			sceneLoaded?.Invoke (GetActiveScene (), LoadSceneMode.Single);
		}

		internal static void Reset ()
		{
			active = string.Empty;
			pending = null;
		}
	}
}

namespace UnityEngine.Analytics
{
	/// <summary>Events are printed, not sent.</summary>
	public static class Analytics
	{
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine ("Analytics " + customEventName + " {" + string.Join (", ", eventData.Select (p => p.Key + ": " + p.Value)) + "}");
		}
	}
}
