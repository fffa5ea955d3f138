/*
 * SetUrl must run before either request, because both URL fields are null until it does. Each
 * request fills a form and hands it to Send, which posts it and waits for the answer.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Requests to the game's server with this game's ids. Each callback gets the answer's text, or
/// an empty string when the request failed.
/// </summary>
public class HTTPControllerScript
{
    private static string _urlListBanner;
    private static string _urlTopScore;

    /// <summary>
    /// GameSetting._urlServer is read only here; a later change to it takes effect only after
    /// SetUrl runs again.
    /// </summary>
    public static void SetUrl()
    {
        _urlListBanner = GameSetting._urlServer + "/manager/banner/list";
        _urlTopScore = GameSetting._urlServer + "/manager/score/top";
    }

    public static IEnumerator GetListBanner(Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("gameid", GameSetting._gameIDServer);
        form.AddField("modeid", GameSetting._modeIDServer);
        // Yielding Send's enumerator inside a coroutine started with StartCoroutine runs it to
        // completion before this one ends.
        yield return Send(_urlListBanner, form, callback);
    }

    public static IEnumerator getTopScore(int top, string name, int modeID, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("top", top);
        form.AddField("name", name);
        form.AddField("gameid", GameSetting._gameIDServer);
        form.AddField("modeid", modeID);
        yield return Send(_urlTopScore, form, callback);
    }

    private static IEnumerator Send(string url, WWWForm form, Action<string> callback)
    {
        WWW www = new WWW(url, form);
        yield return www;
        // A null or empty error counts as success, so a successful answer with an empty body looks
        // the same to the callback as a failure.
        callback(string.IsNullOrEmpty(www.error) ? www.text : string.Empty);
    }
}
