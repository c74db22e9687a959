using System;
using UnityEngine;

/// <summary>
/// Indicates that a field should be null checked and logged if it is found to be null.
/// This does not break code execution, but will log an error message if Unity's console
/// is being viewed.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class NotNullAttribute : PropertyAttribute
{
    public NotNullAttribute()
    {
    }

    /// <summary>
    /// A named property, so it is set in usage as [NotNull(IgnorePrefab = true)]; it defaults to
    /// false.
    /// </summary>
    public bool IgnorePrefab { get; set; }
}
