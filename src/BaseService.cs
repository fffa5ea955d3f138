/*
 * Keeps one service object alive across scenes. On its first Awake it stops screen sleep, sets the
 * server URL, reads the ad, first-play and rate-popup flags from stored preferences, and activates
 * the Facebook SDK. Fifteen seconds later it fetches a list of other games and caches up to three
 * pairs of icon and banner images as PNG files under the persistent data folder. The internal
 * methods, reached through the static _instance, decide by a random rate whether to show an ad,
 * count down to the rate popup and start reward videos.
 */
using Facebook.Unity;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BaseService : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; every later copy of this component destroys its own GameObject.
    /// </summary>
    public static BaseService _instance = null;

    public static bool isCheckedUpdate;

    public static bool isFirstTimePlayGame;             // this variable is true   if this game is first time being startup

    public static bool isWatchingVideo;                   // this variable is true if we watching Reward or Interstitial !

    public static bool isLog;                                      //  Allow log in development mode or not

    internal bool isHaveAds = true;                          // Set false if user buy IAP Remove_Ads

    internal string _dataMoreGame = string.Empty;      // Data JSON BannerMoreGame

    internal int _count_Show_Rate = 0;                    // How many time will show popup rate if user not rate game

    internal bool _isShowRate = false;                    // is show popup rate or not ?

    internal int _numberItemMoreGame = 0;            // Number game banner

    internal Dictionary<string, Texture2D> _listTexture2D = new Dictionary<string, Texture2D>();   // ListTexture of GameBanner

    public delegate void BaseServiceAction();               // Implement action atfer rewarded return 

    public static event BaseServiceAction OnCompletedRewardVideo;

    private string _tempStr;

    private static int modeID;

    private void Awake()
    {
        // A second instance is destroyed at once, so the first one and its event subscriptions
        // stay the only ones.
        if (_instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            // Survives scene loads, so the settings read in StartService and the banner downloads
            // last for the whole session.
            DontDestroyOnLoad(gameObject);
            _instance = this;
            StartService();

            AdsController.OnInterstitialOpening += DoNothing;
            AdsController.OnInterstitialClosed += DoNothing;
            AdsController.OnRewardedVideoComplete += DoNothing;

        }
    }

    private void Start()
    {

    }

    private void StartService()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        HTTPControllerScript.SetUrl();

        // The first-play marker is written at once, so isFirstTimePlayGame is true only during the
        // run that created it.
        if (!PlayerPrefs.HasKey("IS_FIRST_PLAY"))
        {
            isFirstTimePlayGame = true;
            isHaveAds = true;
            PlayerPrefsController.SetStringData("IS_FIRST_PLAY", "false");
        }

        // Stored values are strings read back with bool.Parse and int.Parse, and a stored value
        // that does not parse would throw here. IS_PURCHASED only changes the default used when
        // IS_HAVE_ADS is missing: false instead of true.
        if (PlayerPrefs.HasKey("IS_PURCHASED"))
        {
            isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));
        }
        else
        {
            isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "true"));
        }

        _isShowRate = bool.Parse(PlayerPrefsController.GetStringData("IS_SHOW_RATE_POPUP", "true"));
        // Defaults to 5, the number of counted games before isShowRatePopup returns true.
        _count_Show_Rate = int.Parse(PlayerPrefsController.GetStringData("COUNT_TIME_SHOW_RATE_POPUP", "5"));
        ActiveFB();

        if (BaseService.isFirstTimePlayGame)
        {
            CheckDataDeleted();
        }

        // Called by name through Invoke after 15 seconds, so renaming LoadBannerExit silently
        // stops the banner fetch.
        Invoke("LoadBannerExit", 15f);
    }

    /// <summary>
    /// Initializes the Facebook SDK when needed and then logs an app activation; it runs at startup
    /// and on every resume.
    /// </summary>
    void ActiveFB()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus false means the app has come back to the foreground.
        if (!pauseStatus)
        {
            ActiveFB();
        }
    }

    private void DoNothing()
    {

    }

    private void LoadBannerExit()
    {
        StartCoroutine(HTTPControllerScript.GetListBanner((result) =>
        {
            _dataMoreGame = result;

            if (!string.IsNullOrEmpty(result))
            {
                var _data = JSON.Parse(_dataMoreGame);

                if (_data["return"].AsBool)
                {
                    var _dataAPI = _data["data"].AsArray;
                    // Counts accepted entries; once it reaches 3, the loop still walks the rest of
                    // the array but starts nothing.
                    _numberItemMoreGame = 0;
                    for (int i = 0; i < _dataAPI.Count; i++)
                    {
                        if (_numberItemMoreGame < 3)
                        {
                            _tempStr = _dataAPI[i]["id"].Value;
                            // A literal "null" image string ends the whole scan, not just this
                            // entry, so later entries are never considered.
                            if (_dataAPI[i]["iconadv"].Value.Equals("null"))
                            {
                                break;
                            }

                            if (_dataAPI[i]["imageadv"].Value.Equals("null"))
                            {
                                break;
                            }

                            // Entries with an empty id or an empty linkandroid are skipped without
                            // being counted. Each accepted entry starts two downloads, one for the
                            // icon and one for the banner.
                            if (!string.IsNullOrEmpty(_tempStr) && isValid(_dataAPI[i]))
                            {
                                StartCoroutine(LoadIconBanner(_tempStr, true, _dataAPI[i]["iconadv"].Value));
                                StartCoroutine(LoadIconBanner(_tempStr, false, _dataAPI[i]["imageadv"].Value));
                                _numberItemMoreGame++;
                            }
                        }
                    }
                }
            }
        }));
    }

    /// <summary>
    /// Accepts an entry only if its linkandroid value is not empty.
    /// </summary>
    private bool isValid(JSONNode _node)
    {
        string _android = _node["linkandroid"].Value;
        if (string.IsNullOrEmpty(_android))
        {
            return false;
        }
        return true;
    }

    private IEnumerator LoadIconBanner(string _idGame, bool isIcon, string _link)
    {

        // Example: id "42" with isIcon true gives persistentDataPath/icon42.png, and with isIcon
        // false gives banner42.png.
        string _dataPNG = (isIcon ? "icon" : "banner") + _idGame;
        string _dataPath = Application.persistentDataPath + "/" + _dataPNG + ".png";

        // An id holding path parts such as "../" could point outside the data folder, so such
        // paths are dropped before any download.
        if (!IsInsideFolder(_dataPath, Application.persistentDataPath))
        {
            yield break;
        }

        // An existing file is kept as it is, so a cached image is never downloaded again.
        if (!FileController.isHaveImg(_dataPath))
        {
            // The 2x2 size is only a starting size; LoadImageIntoTexture resizes the texture to
            // the downloaded image.
            Texture2D _tempTexture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            WWW www = new WWW(_link);
            yield return www;
            www.LoadImageIntoTexture(_tempTexture);
            // A failed download saves nothing, so the next start tries the link again.
            if (string.IsNullOrEmpty(www.error))
                FileController.SaveTextureToFile(_tempTexture, _dataPath);
            www.Dispose();
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks the prefix. The added trailing separator
    /// makes a sibling folder such as data2 fail against data.
    /// </summary>
    private static bool IsInsideFolder(string _path, string _folder)
    {
        string _fullFolder = Path.GetFullPath(_folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
            + Path.DirectorySeparatorChar;
        string _fullPath = Path.GetFullPath(_path);
        return _fullPath.StartsWith(_fullFolder, StringComparison.Ordinal);
    }

    private void CheckDataDeleted()
    {
        Debug.Log("Checked");
    }

    /// <summary>
    /// Asks the server for the top-score list, using this GameObject's name and the mode id from
    /// GameSetting, and restores the stored user name and best score from the reply.
    /// </summary>
    private IEnumerator RecoveryDataDeleted()                                                                //  Get highscore on server if user reinstall game
    {
        modeID = int.Parse(GameSetting._modeIDServer);
        yield return StartCoroutine(HTTPControllerScript.getTopScore(1, name, modeID,

            (result) =>
            {

                // With no reply, a random guest name from Guest1000 to Guest9998 is stored
                // instead.
                if (string.IsNullOrEmpty(result))
                {
                    PlayerPrefsController.SetStringData("USER_NAME",
                        "Guest" + UnityEngine.Random.Range(1000, 9999));
                }
                else
                {
                    // Drops the first character and the second-to-last one before parsing. For a
                    // 10-character reply, index 0 goes first, then index 7 of the 9 left, which
                    // was index 8.
                    result = result.Remove(0, 1);
                    result = result.Remove(result.Length - 2, 1);
                    var __data = JSONNode.Parse(result);
                    var _score_data = __data["data"].AsArray;
                    foreach (var _item in _score_data.Children)
                    {
                        // Only the entry marked me is copied into preferences.
                        if (_item["me"].AsBool)
                        {
                            string _user_name_string = _item["name"].Value;

                            // Names under 15 characters are stored as they are; longer ones are
                            // decrypted and their first 7 characters dropped.
                            if (_item["name"].Value.Length < 15)
                                PlayerPrefsController.SetStringData("USER_NAME", _user_name_string);
                            else
                                PlayerPrefsController.SetStringData("USER_NAME",
                                    StringCipher.Decrypt(_user_name_string).Substring(7));
                            int _score = _item["score"].AsInt;
                            PlayerPrefsController.SetStringData("BEST_SCORE", _score.ToString());
                        }
                    }
                }
            }
        ));
    }

    /// <summary>
    /// Either re-arms the countdown to 5 games or turns the popup off, and saves the new values to
    /// preferences.
    /// </summary>
    internal void PopupRateOptions(bool isContinueShowPopup)                     // if isContinue, show popup rate again latter
    {
        if (isContinueShowPopup)
        {
            _isShowRate = true;
            PlayerPrefsController.SetStringData("IS_SHOW_RATE_POPUP", "true");
            _count_Show_Rate = 5;                                                         // 5 is user play enough 5 game 
            PlayerPrefsController.SetStringData("COUNT_TIME_SHOW_RATE_POPUP", _count_Show_Rate.ToString());
        }
        else
        {
            _isShowRate = false;
            PlayerPrefsController.SetStringData("IS_SHOW_RATE_POPUP", "false");
        }
    }

    /// <summary>
    /// Each call while the popup is enabled takes one from the stored count. Starting at 5, the
    /// fifth call returns true, and every later call keeps returning true until PopupRateOptions
    /// resets or disables it.
    /// </summary>
    internal bool isShowRatePopup()
    {

        if (_isShowRate)
        {
            _count_Show_Rate--;               // if _count == 0 then show popup rate
            PlayerPrefsController.SetStringData("COUNT_TIME_SHOW_RATE_POPUP", _count_Show_Rate.ToString());

            if (_count_Show_Rate <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing when isHaveAds is false. For interstitials, isVisible true only shows the
    /// loading panel, while false loads the interstitial and passes isShowNow on.
    /// </summary>
    internal void ShowAds(bool isBanner, bool isVisible, bool isShowNow = false)
    {
        Debug.Log(isHaveAds + " is have ads");
        if (isHaveAds)
        {
            // Range(0, 101) yields 0 to 100, and the limit uses integer division. With an ads rate
            // of 1 the limit is 100 / 2 = 50, so 51 of the 101 values pass; a rate of 0 lets every
            // call through.
            int _randomRate = UnityEngine.Random.Range(0, 101);
            if (_randomRate <= 100 / (1 + BeginScenceController._instance.GetCurrentAdsRate()))
            {
                if (isBanner)
                {
                    if (isVisible)
                    {
                        AdsController.instance.ShowBanner();
                    }
                    else
                    {
                        AdsController.instance.HideBanner();
                    }
                }
                else
                {
                    if (isVisible)
                    {
                        LoadingPanel.instance.gameObject.SetActive(true);
                    }
                    else
                    {
                        AdsController.instance.LoadInterstitial(isShowNow);
                    }
                }
            }
        }
    }

    internal void ShowRewardVideo()
    {
        AdsController.instance.ShowRewardVideo();
    }

    public static void TakeScreenShot()
    {
        Debug.Log(Application.persistentDataPath);
        // The file name takes a random number from 0 to 1249.
        Application.CaptureScreenshot(Application.persistentDataPath
            + "/Screenshot" + UnityEngine.Random.Range(0, 1250).ToString() + ".png");
    }

    public static void RateMe()
    {
        // Opens the Android store page for this app's package identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void LogEvent(string _name)
    {

    }
}
