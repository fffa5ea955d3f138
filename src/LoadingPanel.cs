using System.Collections;
using UnityEngine;

/// <summary>
/// The panel shown before an interstitial: once opened, it has the interstitial loaded and shown,
/// then closes. It stays across scenes.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public static LoadingPanel instance;

    public float showTime = 1f;

    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        StartCoroutine(ShowInterstitial());
    }

    private IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(showTime);
        AdsController.instance.LoadInterstitial(true);
        gameObject.SetActive(false);
    }
}
