// Stand-in for the namespaces UnityEngine.SocialPlatforms and UnityEngine.Purchasing (engine not rebuilt): imported, nothing used.
namespace UnityEngine.SocialPlatforms
{
    internal static class SocialPlatformsNamespaceAnchor
    {
    }
}

namespace UnityEngine.Purchasing
{
    internal static class PurchasingNamespaceAnchor
    {
    }
}
