// Stand-in for NGUI's UIPlaySound (UI library not rebuilt): a click sound; no audio is played here, the settings are kept.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    // Silent: there is no audio output.
    public void Play()
    {
    }
}
