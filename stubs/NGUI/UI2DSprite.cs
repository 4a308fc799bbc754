// Stand-in for NGUI's UI2DSprite (UI library not rebuilt): a widget drawing a Unity sprite; nothing of it is read.
public class UI2DSprite : UIWidget
{
}
