/*
 * Starts OneSignal with the stored app id, shows notifications even while the app is in focus, and
 * sends opened-notification button presses to static handlers. When OneSignal reports the player
 * id and push token, IdsAvailable puts them into a form with the device id, email, name, game,
 * mode and packet fields and posts it to the server in a coroutine. Callers should set those
 * internal fields before calling InitLibControll, because the form reads them only when the
 * callback fires. _message builds up a progress and error trail.
 */
using UnityEngine;
using System.Collections;

public class InitMilevanController : MonoBehaviour {
    string urlserver="https://server.example/manager/onesignal/initlib";
    string dtype = "android";
    internal string idonesignal = "YOUR_ONESIGNAL_APP_ID";
    internal string emailuser = "";
    internal string deviceid = "";
    internal string nameUser = "no name";

    internal string packet = "";
    internal int gameid;
    internal int modeid;

    public static InitMilevanController _instance;

    private string _message = "-";

    void Awake()
    {
        // Each Awake overwrites the static instance, so the last component to wake is the one
        // kept.
        _instance = this;
    }

    public void InitLibControll()
    {
        OneSignal.StartInit(this.idonesignal)
                         .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
                         .HandleNotificationOpened(HandleNotificationOpened)
                         .EndInit();
        // The callback returns the OneSignal player id and push token, which become the playerid
        // and dtoken form fields.
        OneSignal.IdsAvailable(IdsAvailable);
        
    }


    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        string actionID = result.action.actionID;
        // Presses without an action id are ignored, while id1 and id2 go to the button handlers.
        if (actionID != null)
        {
            // id1 and id2 are custom ids used to represent each button.
            if (actionID.Equals("id1"))
            {
                ClickButtonOne();
            }
            else if (actionID.Equals("id2"))
            {
                ClickButtonTwo();
            }
            else if (actionID.Equals("__DEFAULT__"))
            {
            }
        }
    }
    #region getGeneraPlaer
    public void runNotificationMember(string url)
    {
        // An empty url returns before any request is made.
        if (url == "") return;

        
        WWW www = new WWW(url);
    }
    #endregion

    private void IdsAvailable(string userID, string pushToken)
    {
        _message += "**UID**" + userID + ";**TOKEN**" + pushToken + "--";
        _message += deviceid;
        // The form is sent if either the device id or the email is known. For example, deviceid ""
        // with emailuser "a@b" still submits.
        if (deviceid != "" || emailuser != "")
        {

            WWWForm form = new WWWForm();
            form.AddField("deviceid", deviceid);
            form.AddField("emailuser", emailuser);
            form.AddField("gameid", gameid);
            form.AddField("modeid", modeid);
            form.AddField("name", nameUser);
            form.AddField("dtoken", pushToken);
            form.AddField("dtype", dtype);
            form.AddField("packet", packet);
            form.AddField("playerid",userID);
            _message += "start submit";
            StartCoroutine(Sendrequest(form));
        }
    }
    IEnumerator Sendrequest(WWWForm form)
    {
        WWW www = new WWW(urlserver, form);

        // The coroutine waits here until the request finishes, then appends either success or the
        // error text to _message.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {

            _message += "successed";
        }
        else
        {
            _message += "Eror" + www.error;
        }
        www.Dispose();
    }

    public static void ClickButtonOne()
    {
    }

    public static void ClickButtonTwo()
    {
    }


}
