// Stand-in for the NativeAlert plug-in (device dialog): logs and keeps the alert; the host presses its buttons.
using System;
using UnityEngine;

namespace NativeAlert
{
    public static class AndroidNativeAlert
    {
        public static bool Shown;
        public static string Title, Message;
        public static string[] Buttons = new string[0];

        public static void ShowAlert(string title, string message, string button)
        {
            Title = title;
            Message = message;
            Buttons = new[] { button };
            Shown = true;
            Debug.Log("Alert: " + title + " - " + message + " [" + button + "]");
        }
    }
}

public static class NativeAlertListener
{
    public static event Action<string> onFinish;
    public static event Action onCancel;

    // The host presses a button of the shown alert; false when no such button is shown.
    public static bool Press(string label)
    {
        if (!NativeAlert.AndroidNativeAlert.Shown || Array.IndexOf(NativeAlert.AndroidNativeAlert.Buttons, label) < 0)
            return false;
        NativeAlert.AndroidNativeAlert.Shown = false;
        if (onFinish != null)
            onFinish(label);
        return true;
    }

    public static bool Cancel()
    {
        if (!NativeAlert.AndroidNativeAlert.Shown)
            return false;
        NativeAlert.AndroidNativeAlert.Shown = false;
        if (onCancel != null)
            onCancel();
        return true;
    }
}
