// Stand-in for Unity's Physics, Ray and RaycastHit (engine not rebuilt): there is no physics scene, so rays hit nothing.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }

        public override string ToString()
        {
            return "Origin: " + m_origin + ", Dir: " + m_direction;
        }
    }

    public struct RaycastHit
    {
        Collider m_collider;
        Vector3 m_point;
        float m_distance;

        public Collider collider { get { return m_collider; } }
        /// <summary>
        /// Gives the collider's own transform, or null when there is no collider; Unity gives the
        /// transform of the collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
        public Vector3 point { get { return m_point; } set { m_point = value; } }
        public float distance { get { return m_distance; } set { m_distance = value; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return new RaycastHit[0];
        }
    }
}
