/*
 * Copies text to the Android clipboard by passing the current Unity activity and the text to a
 * Java helper's copyTextToClipboard method.
 */
using UnityEngine;
public class ClipboardManager
{
    public ClipboardManager()
    {
    }

    public static void CopyToClipboard(string input)
    {
        AndroidJavaObject ajo = new AndroidJavaObject("ClipboardTools");
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

        // Without an activity the helper is never called, so nothing is copied.
        if (activity == null)
        {
            return;
        }

        ajo.Call("copyTextToClipboard", new object[] { activity, input });
    }
}
