// Stand-in for Unity's renderers, materials, textures, text assets, colliders and cameras (engine not rebuilt): settings kept, nothing drawn.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        int m_width;
        int m_height;

        protected Texture(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public virtual int width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public virtual int height
        {
            get { return m_height; }
            set { m_height = value; }
        }
    }

    // A blank texture: pixels written to it are not kept.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }

        public void SetPixels(Color[] colors)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;

        Material()
        {
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset(string text)
        {
            m_text = text ?? "";
        }

        public string text
        {
            get { return m_text; }
        }

        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(m_text); }
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class CanvasRenderer : Component
    {
        float m_alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_alpha = alpha;
        }

    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    // Projects with the camera's position only (the stand-in's transforms carry no rotation into
    // positions): orthographic or perspective, looking along +z, onto a Screen.width x
    // Screen.height screen with (0, 0) at the bottom left.
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_enabled = new List<Camera>();

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                for (int i = 0; i < s_enabled.Count; i++)
                {
                    Camera c = s_enabled[i];
                    if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always the full screen width, just as pixelHeight is always the full screen height; in
        /// Unity both come from the camera's viewport rect, which may cover only part of the
        /// screen.
        /// </summary>
        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>
        /// Read-only here, and 1 when the screen height is 0; in Unity code can also set the
        /// aspect.
        /// </summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        void OnEnable()
        {
            if (!s_enabled.Contains(this))
            {
                s_enabled.Add(this);
            }
        }

        void OnDisable()
        {
            s_enabled.Remove(this);
        }

        void OnDestroy()
        {
            s_enabled.Remove(this);
        }

        // Half the view's height and width at the given distance in front of the camera.
        void HalfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            if (orthographic)
            {
                halfHeight = orthographicSize;
            }
            else
            {
                halfHeight = distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 rel = position - transform.position;
            float halfWidth;
            float halfHeight;
            HalfExtents(rel.z, out halfWidth, out halfHeight);
            if (Mathf.Abs(halfWidth) < 1E-06f || Mathf.Abs(halfHeight) < 1E-06f)
            {
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, rel.z);
            }
            float sx = (rel.x / halfWidth + 1f) * 0.5f * pixelWidth;
            float sy = (rel.y / halfHeight + 1f) * 0.5f * pixelHeight;
            return new Vector3(sx, sy, rel.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfWidth;
            float halfHeight;
            HalfExtents(position.z, out halfWidth, out halfHeight);
            float nx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float ny = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            return transform.position + new Vector3(nx * halfWidth, ny * halfHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
            }
            Vector3 through = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, through - transform.position);
        }
    }
}
