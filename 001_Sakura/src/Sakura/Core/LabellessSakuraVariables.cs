using System;

namespace Sakura.Core
{
    /// <summary>
    /// Labelless variant of Sakura's Bool variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraBool : SakuraBool
    {
    }

    /// <summary>
    /// Labelless variant of Sakura's Char variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraChar : SakuraChar
    {
    }

    /// <summary>
    /// Labelless variant of Sakura's Double variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraDouble : SakuraDouble
    {
    }

    /// <summary>
    /// Labelless variant of Sakura's Float variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraFloat : SakuraFloat
    {
    }

    /// <summary>
    /// Labelless variant of Sakura's Int variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraInt : SakuraInt
    {
    }

    /// <summary>
    /// Labelless variant of Sakura's String variable.
    /// </summary>
    [Serializable]
    public class LabellessSakuraString : SakuraString
    {
    }
}
