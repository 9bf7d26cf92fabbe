/*
 * Bridges to an Android permissions plugin through AndroidJavaClass. Init fetches Unity's current
 * activity and passes it to the plugin's Init. After that, PermissionGranted asks whether camera
 * permission is held and AccessCamera asks the plugin to check it. Start runs Init and then the
 * check, and onCallBack stores the string it receives in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PermissionManager : MonoBehaviour
{
     static AndroidJavaClass _plugin;
    static AndroidJavaObject _playerActivityContext;

    void Start()
    {
        Init();
        AccessCamera();
    }

    IEnumerator CheckCamera()
    {
        while (PermissionGranted() == false)
        {
            yield return new WaitForSeconds(10);
        }

        yield return null;
    }

    public static void Init()
	{
	    var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    if (actClass!=null)
	    {
	        _playerActivityContext = actClass.GetStatic<AndroidJavaObject>("currentActivity");
	    }

		_plugin = new AndroidJavaClass("com.torridor.unity.plugin.permissions.PermissionsManager");
        // The plugin is initialised only when both the activity and the plugin class were
        // obtained.
        if (_playerActivityContext != null && _plugin != null)
        {
            object[] parameters = new object[1] {_playerActivityContext};
            _plugin.CallStatic("Init", parameters);
        }
    }

    public static bool PermissionGranted()
    {
        var granted = false;

        // Reports false without calling Java when Init has not set up the plugin.
        if (_plugin != null)
            granted = _plugin.CallStatic<bool>("CameraPermissionGranted");
        Debug.Log("permission: " + granted);
        return granted;
    }

    public static void AccessCamera()
    {
        if (_plugin != null)
        {
            _plugin.CallStatic("CheckCamera");
        }
    }

    public void onCallBack(string str)
    {
        Debug.Log("onCallBack *****************************************************" + str);
        PlayerPrefs.SetString("ANDROID_CAMERA_PERMISSION", str);
    }
}
