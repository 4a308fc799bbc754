using System.Collections.Generic;
using DevelopEngine;
using UnityEngine;

/// <summary>
/// Opens the "UIScene_*" screens and the PopupManager by name. Each screen is the view
/// Resources/Prefabs/UIScene/NAME, instantiated once under this object, active at first so
/// that its Awake runs, then hidden until SetVisible shows it. The screens made at start stay
/// up for their first frame, so that their Start runs too (GiftActivity registers there). The
/// screen's root carries a UIScene (added when the view has none) and keeps the screen's name.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private const string UI_PREFAB = "Prefabs/UIScene/";

    // The screens InitializeUIs creates up front; the PopupManager among them must exist before
    // the first popup, because BrareLix.PopupManager.Instance is set in its Awake.
    private static readonly string[] ScreenNames = new string[]
    {
        UIName.RoleSystem, UIName.RoleProperty, UIName.Backpack, UIName.InVentoryProperty,
        UIName.PropertyBlend, UIName.BoxOpening, UIName.BoxOpeningResult, UIName.Market,
        UIName.MoreCommodity, UIName.CommmodityProperty, UIName.Mail, UIName.MailCotent,
        UIName.Pet, UIName.Instrument, UIName.UIScene_OneKey, UIName.PopupManager,
    };

    private Dictionary<string, UIScene> scenes = new Dictionary<string, UIScene>();

    private List<UIScene> starting = new List<UIScene>();

    /// <summary>
    /// Creates every screen whose view exists, hidden after their first frame. Screens already
    /// created are kept.
    /// </summary>
    public void InitializeUIs()
    {
        for (int i = 0; i < ScreenNames.Length; i++)
        {
            if (FindScene(ScreenNames[i]) == null)
            {
                UIScene scene = LoadScene(ScreenNames[i], false, false);
                if (scene != null)
                {
                    starting.Add(scene);
                }
            }
        }
    }

    void Update()
    {
        foreach (UIScene scene in starting)
        {
            scene.SetVisible(false);
        }
        starting.Clear();
    }

    /// <summary>
    /// Shows or hides the role and pet shown on the home screen (the scene's BodiPanel).
    /// </summary>
    public void SetRoleVisible(bool visible)
    {
        BodiPanel panel = FindObjectOfType<BodiPanel>();
        if (panel != null)
        {
            panel.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// The component T on the named screen's root, creating the screen (hidden) on first use.
    /// Null when the screen has no view.
    /// </summary>
    public T GetUI<T>(string sceneName) where T : Component
    {
        UIScene scene = GetScene(sceneName);
        if (scene == null)
        {
            return null;
        }
        return scene.GetComponent<T>();
    }

    public void SetVisible(string sceneName, bool visible)
    {
        UIScene scene = GetScene(sceneName);
        if (scene != null)
        {
            scene.SetVisible(visible);
        }
    }

    private UIScene GetScene(string sceneName)
    {
        UIScene scene = FindScene(sceneName);
        if (scene == null)
        {
            scene = LoadScene(sceneName, true, true);
        }
        return scene;
    }

    private UIScene FindScene(string sceneName)
    {
        UIScene scene;
        if (scenes.TryGetValue(sceneName, out scene) && scene != null)
        {
            return scene;
        }
        return null;
    }

    private UIScene LoadScene(string sceneName, bool required, bool hide)
    {
        GameObject prefab = Resources.Load(UI_PREFAB + sceneName) as GameObject;
        if (prefab == null)
        {
            if (required)
            {
                Debug.LogError("UIManager>> no view " + UI_PREFAB + sceneName);
            }
            return null;
        }
        GameObject go = Instantiate(prefab, transform);
        go.name = sceneName;
        UIScene scene = go.GetComponent<UIScene>();
        if (scene == null)
        {
            scene = go.AddComponent<UIScene>();
        }
        scenes[sceneName] = scene;
        if (hide)
        {
            scene.SetVisible(false);
        }
        return scene;
    }
}
