// Stand-in for Unity's UnityEngine.Networking and UnityEngine.Assertions namespaces: the game only names them in using directives.
namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder
    {
    }
}
