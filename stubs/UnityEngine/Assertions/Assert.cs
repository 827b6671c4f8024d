// Stand-in for the namespace UnityEngine.Assertions, which src imports but calls nothing from; it holds this one placeholder.
namespace UnityEngine.Assertions
{
    internal static class Assert { }
}
