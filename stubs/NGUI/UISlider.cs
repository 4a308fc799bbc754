// Stand-in for NGUI's UISlider (UI library not rebuilt): a progress bar the player can drag; only its value is used.
public class UISlider : UIProgressBar
{
}
