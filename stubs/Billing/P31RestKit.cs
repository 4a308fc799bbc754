// Stand-in for the Prime31 RestKit library: nothing of it is used, only its namespace is imported.
namespace P31RestKit
{
    internal static class RestKitNamespace
    {
    }
}
