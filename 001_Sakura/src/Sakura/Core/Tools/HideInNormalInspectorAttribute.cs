/*
 * Adds nothing to CustomPropertyAttribute and serves only as a distinct marker type.
 */
using UnityEngine;

namespace Sakura.Core.Tools
{
    public class HideInNormalInspectorAttribute : CustomPropertyAttribute
    {
    }
}
