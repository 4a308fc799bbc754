// The host's commands: click PATH, type PATH TEXT, key KEYCODE [SECONDS], wait SECONDS, show [PATH], quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Commands
    {
        // Frames stepped after a click, a key or a typed text, so that its answer shows.
        public const float Settle = 1f;

        // Runs one command line; answers false for quit.
        public static bool Run(string line, TextWriter output)
        {
            // Splits at the first space only, so the argument keeps its inner spaces; the command
            // word is matched case-sensitively.
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    Click(arg, output);
                    break;
                case "type":
                    // The path ends at the first space after the last '/': for "UI Root/NameInput
                    // Ann Lee" the path is "UI Root/NameInput" and the text "Ann Lee", so only the
                    // last path segment must be free of spaces.
                    int cut = arg.IndexOf(' ', arg.LastIndexOf('/') + 1);
                    Type(cut < 0 ? arg : arg.Substring(0, cut), cut < 0 ? "" : arg.Substring(cut + 1), output);
                    break;
                case "key":
                    string[] key = arg.Split(' ');
                    // The key name is matched without case, so "space" and "Space" give the same
                    // KeyCode.
                    KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), key[0], true);
                    Input.PressKey(code);
                    // A second word holds the key for that many seconds, e.g. "key Space 0.5"
                    // holds it for half a second; without it the key is only pressed and the loop
                    // steps Settle.
                    Input.HoldKey(code, key.Length > 1);
                    FrameLoop.Run(key.Length > 1 ? float.Parse(key[1], CultureInfo.InvariantCulture) : Settle);
                    Input.HoldKey(code, false);
                    break;
                case "wait":
                    // Invariant culture, so the seconds are written with a dot whatever the
                    // machine's locale.
                    FrameLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    output.Write(Show(arg));
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            return true;
        }

        // A path segment NAME#N names the N-th child called NAME, counted in the order the parent holds them.
        public static GameObject Find(string path)
        {
            int mark = path.IndexOf('#');
            if (mark >= 0)
            {
                // Resolves the part before the first '#': "UI Root/List/Item#2/Icon" finds "UI
                // Root/List" through the plain lookup, then walks "Item#2" and "Icon" with Child;
                // a '#' in the first segment has no parent and gives null.
                int slash = path.LastIndexOf('/', mark);
                GameObject parent = slash < 0 ? null : Find(path.Substring(0, slash));
                Transform t = parent == null ? null : parent.transform;
                foreach (string part in path.Substring(slash + 1).Split('/'))
                {
                    t = t == null ? null : Child(t, part);
                }
                // Child walks all children, inactive ones included, so activity is checked once at
                // the end.
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            // GameObject.Find sees only active objects; the fallback searches each root with
            // Transform.Find, which also reaches inactive children, so the active check is
            // repeated there.
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct())
                {
                    Transform t = root.transform.Find(path);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return go;
        }

        // The first child called NAME, or the N-th for NAME#N.
        static Transform Child(Transform parent, string part)
        {
            int mark = part.IndexOf('#');
            string name = mark < 0 ? part : part.Substring(0, mark);
            // N counts from 1 and each matching name decrements it, so "#2" returns the second
            // match and "#0" never reaches zero and gives null.
            int n = mark < 0 ? 1 : int.Parse(part.Substring(mark + 1));
            foreach (Transform child in parent)
            {
                if (child.name == name && --n == 0)
                {
                    return child;
                }
            }
            return null;
        }

        public static void Click(string path, TextWriter output)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                output.WriteLine("no active object " + path);
                return;
            }
            // DontRequireReceiver lets a click on an object with no OnClick handler pass without
            // an error.
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            FrameLoop.Run(Settle);
        }

        // Sets UIInput.value (the text is everything after the first space that follows the path's last '/': it may hold spaces or be empty).
        public static void Type(string path, string text, TextWriter output)
        {
            GameObject go = Find(path);
            UIInput input = go == null ? null : go.GetComponent<UIInput>();
            if (input == null)
            {
                output.WriteLine("no input at " + path);
                return;
            }
            input.value = text;
            FrameLoop.Run(FrameLoop.FrameTime);
        }

        public static string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (path.Length > 0)
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    return "no active object " + path + "\n";
                }
                // With '#', the given path is printed as is, since PathOf would print plain names
                // and lose which same-named child was meant; otherwise the full path from the root
                // is printed.
                Describe(go.transform, path.IndexOf('#') < 0 ? PathOf(go.transform) : path, sb);
                return sb.ToString();
            }
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct())
            {
                Describe(root.transform, root.name, sb);
            }
            return sb.ToString();
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static void Describe(Transform t, string path, StringBuilder sb)
        {
            // An inactive object ends its whole branch, because its children cannot be active in
            // hierarchy either.
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            // Each component gives at most one line, e.g. "UI Root/logBtn  button"; a button shows
            // only while both isEnabled and the component are on, and a sprite only when it names
            // a sprite.
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is UILabel)
                {
                    sb.AppendLine(path + "  label: " + ((UILabel)c).text);
                }
                else if (c is UIInput)
                {
                    sb.AppendLine(path + "  input: " + ((UIInput)c).value);
                }
                else if (c is UIToggle)
                {
                    sb.AppendLine(path + "  toggle: " + ((UIToggle)c).value);
                }
                else if (c is UIButton && ((UIButton)c).isEnabled && ((UIButton)c).enabled)
                {
                    sb.AppendLine(path + "  button");
                }
                else if (c is UISprite && !string.IsNullOrEmpty(((UISprite)c).spriteName))
                {
                    sb.AppendLine(path + "  sprite: " + ((UISprite)c).spriteName);
                }
            }
            foreach (Transform child in t)
            {
                // Paths are built from names, so same-named siblings print the same path; Find
                // tells them apart only through NAME#N.
                Describe(child, path + "/" + child.name, sb);
            }
        }
    }
}
