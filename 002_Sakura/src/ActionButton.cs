using UnityEngine;
using Sakura.Core;
using MovementEffects;

/// <summary>
/// This component has no behaviour of its own.
/// </summary>
public class ActionButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
