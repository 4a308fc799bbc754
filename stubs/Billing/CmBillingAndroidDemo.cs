// Stand-in for the China Mobile billing plugin's sample class CmBillingAndroidDemo (no payment is taken).
using UnityEngine;

public class CmBillingAndroidDemo
{
    public static void CheckGameBackgroundMusic()
    {
        Debug.Log("[CmBilling] IsMusicEnabled=" + CmBillingAndroid.Instance.IsMusicEnabled());
    }
}
