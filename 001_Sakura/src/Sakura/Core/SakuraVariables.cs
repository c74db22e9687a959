using System;

namespace Sakura.Core
{
    /// <summary>
    /// Sakura's Bool variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraBool : SakuraVariable<bool, SakuraBoolSO>
    {
    }

    /// <summary>
    /// Sakura's Char variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraChar : SakuraVariable<char, SakuraCharSO>
    {
    }

    /// <summary>
    /// Sakura's Double variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraDouble : NumericSakuraVariable<double, SakuraDoubleSO>
    {
    }

    /// <summary>
    /// Sakura's Float variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraFloat : NumericSakuraVariable<float, SakuraFloatSO>
    {
    }

    /// <summary>
    /// Sakura's Int variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraInt : NumericSakuraVariable<int, SakuraIntSO>
    {
    }

    /// <summary>
    /// Sakura's String variable, backed by its scriptable object.
    /// </summary>
    [Serializable]
    public class SakuraString : SakuraVariable<string, SakuraStringSO>
    {
    }
}
