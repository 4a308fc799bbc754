// Stand-in for NGUI's UILabel (UI library not rebuilt): keeps its text, font size and colour.
public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
}
