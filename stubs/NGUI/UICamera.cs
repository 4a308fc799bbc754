// Stand-in for NGUI's UICamera (UI library not rebuilt): marks the camera that renders the UI; clicks are sent by the host as OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> s_list = new List<UICamera>();

    // The camera of the first enabled UICamera, else the main camera.
    public static Camera mainCamera
    {
        get
        {
            for (int i = 0; i < s_list.Count; i++)
            {
                UICamera c = s_list[i];
                if (c != null)
                {
                    Camera cam = c.GetComponent<Camera>();
                    if (cam != null)
                    {
                        return cam;
                    }
                }
            }
            return Camera.main;
        }
    }

    void OnEnable()
    {
        if (!s_list.Contains(this))
        {
            s_list.Add(this);
        }
    }

    void OnDisable()
    {
        s_list.Remove(this);
    }
}
