// Stand-in for the namespace UnityEngine.AI, which src imports but calls nothing from; it holds this one placeholder.
namespace UnityEngine.AI
{
    internal static class NavMesh { }
}
