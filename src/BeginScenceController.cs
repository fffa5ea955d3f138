using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's controller, kept alive: it holds the ads rate and, on the first launch,
/// opens the tutorial once.
/// </summary>
public class BeginScenceController : MonoBehaviour
{
    public static BeginScenceController _instance;

    public int adsRate = 0;                        // 0 shows an ad at every chance, 1 at about half

    private void Awake()
    {
        if (_instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }

    private void Start()
    {
        if (BaseService.isFirstTimePlayGame)
        {
            SceneManager.LoadScene("Tutorial");
        }
    }

    public int GetCurrentAdsRate()
    {
        return adsRate;
    }
}
