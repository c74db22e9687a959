// Stand-in for UnityEngine's Canvas (Unity engine, UI module): the root of a UI. Only its enabled
// state matters here: a disabled canvas shows nothing (its buttons cannot be seen or tapped).
namespace UnityEngine
{
    /// <summary>A UI root; <c>enabled</c> (from Behaviour) says whether it is shown.</summary>
    public sealed class Canvas : Behaviour
    {
    }
}
