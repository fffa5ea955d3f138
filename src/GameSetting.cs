public class GameSetting
{
    /// <summary>
    /// Ad unit and app ids are placeholders read by the ad and notification code. Each must be
    /// replaced with a real id for that network to serve.
    /// </summary>
    public const string idAdmobBanner = "ADMOB_BANNER_ID";                 //  Admob Banner
    public const string idAdmobInterstitial = "ADMOB_INTERSTITIAL_ID";            //  Admob Interstitial
    public const string idAdmobRewarded = "ADMOB_REWARDED_ID";     //  Admob Rewarded
    public const string idOneSignal = "ONESIGNAL_APP_ID";           //  OneSignal Notifications

    public const string idFANBanner = "FAN_BANNER_ID";                // FAN Banner
    public const string idFANInterstitial = "FAN_INTERSTITIAL_ID";          // FAN Interstitial
    public const string idAdXBanner = "ADX_BANNER_ID";                 // Admob X Banner 
    public const string idAdXInter = "ADX_INTERSTITIAL_ID";                  // Admob X Interstitial
    public const string idAdXRewarded = "ADX_REWARDED_ID";               // Admob X Rewarded

    public const string _urlServer = "http://server.example";
    public const string _gameIDServer = "12";
    public const string _modeIDServer = "13";
}
