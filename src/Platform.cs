/*
 * A lazily created singleton whose getPlatform logs a fixed string rather than querying the
 * runtime platform.
 */
using UnityEngine;

public class Platform
{

    private static Platform instance;

    public static Platform getInstance()
    {
        if (instance == null)
        {
            instance = new Platform();
        }
        return instance;
    }

    public void getPlatform()
    {
        string platform = string.Empty;
        platform = "hi，大家好,我是ANDROID平台";

        Debug.Log("Current Platform:" + platform);
    }
}
