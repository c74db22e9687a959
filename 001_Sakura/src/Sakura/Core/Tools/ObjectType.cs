namespace Sakura.Core.Tools
{
    /// <summary>
    /// Kind of object an <see cref="ObjectReference"/> stored in the inspector history points to.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// An object living in a scene.
        /// </summary>
        SceneObject,
        /// <summary>
        /// A project asset (prefab, ScriptableObject, texture...).
        /// </summary>
        Asset
    }
}
