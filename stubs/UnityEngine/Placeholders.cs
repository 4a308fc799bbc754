// Stand-in for the namespace UnityEngine.Purchasing (engine not rebuilt): imported, nothing used.
namespace UnityEngine.Purchasing
{
    internal static class PurchasingNamespaceAnchor
    {
    }
}
