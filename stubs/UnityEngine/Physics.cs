// Stand-in for UnityEngine's physics query results and the Internal.DefaultValue attribute (Unity
// engine): only the types the game declares; there is no physics simulation.
namespace UnityEngine
{
    /// <summary>The result of a ray cast (kept as values; nothing casts rays here).</summary>
    public struct RaycastHit
    {
    }
}

namespace UnityEngine.Internal
{
    /// <summary>Documents a parameter's default value (editor metadata only).</summary>
    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public sealed class DefaultValueAttribute : System.Attribute
    {
        public DefaultValueAttribute(string value) { }
    }
}
