/*
 * On Start, copies the push-notification app id, device id, game and mode ids, stored user name
 * (Guest if unset) and app identifier into the InitMilevanController singleton, then calls
 * InitLibControll once every field is set.
 */
using UnityEngine;

public class GCMScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        InitMilevanController._instance.idonesignal = GameSetting.idOneSignal;
        InitMilevanController._instance.deviceid = SystemInfo.deviceUniqueIdentifier;
        // int.Parse throws if the GameSetting id strings are not whole numbers.
        InitMilevanController._instance.gameid = int.Parse(GameSetting._gameIDServer);
        InitMilevanController._instance.modeid = int.Parse(GameSetting._modeIDServer);
        InitMilevanController._instance.nameUser = PlayerPrefsController.GetStringData("USER_NAME", "Guest");
        InitMilevanController._instance.packet = Application.identifier;
        InitMilevanController._instance.InitLibControll();
    }
}
