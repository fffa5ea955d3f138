/*
 * Starts and toggles a native Android ad SDK from Unity. Each static method reads the current
 * activity from UnityPlayer, creates a new Java object by class name and calls one method on it,
 * passing that activity. Because Start calls Init, adding this component to a scene starts the
 * SDK.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvizonSDKScript : MonoBehaviour
{
    void Start()
    {
        Init();
    }

    public static void Init()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject javaClass = new AndroidJavaObject("net.advizon.ads.advizon.AdvizonSDK");
        javaClass.Call("init", currentActivity);
    }

    public static void TurnOnDG()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // TurnOnDG and TurnOffDG each create their own UgSDK object rather than reusing one, so
        // they share no state on the C# side.
        AndroidJavaObject javaClass = new AndroidJavaObject("net.advizon.ads.advizon.UgSDK");
        javaClass.Call("startUg", currentActivity);
    }
    public static void TurnOffDG()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject javaClass = new AndroidJavaObject("net.advizon.ads.advizon.UgSDK");
        javaClass.Call("stopUg", currentActivity);
    }
}
