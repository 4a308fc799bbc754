// Stand-in for the game's Java helper class ClipboardTools (no system clipboard): keeps the copied text.
using UnityEngine;

public class ClipboardToolsJavaSide : JavaSide
{
    /// <summary>The text copied last, null before any copy.</summary>
    public static string Clipboard;

    public override string ClassName
    {
        get { return "ClipboardTools"; }
    }

    /// <summary>copyTextToClipboard(activity, text).</summary>
    public override bool Call(string methodName, object[] args, out object result)
    {
        result = null;
        if (methodName == "copyTextToClipboard" && args.Length >= 2)
        {
            Clipboard = args[1] as string;
            return true;
        }
        return false;
    }
}
