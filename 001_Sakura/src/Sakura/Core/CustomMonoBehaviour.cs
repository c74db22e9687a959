/*
 * Empty MonoBehaviour base that other components in this library can derive from.
 */
using UnityEngine;

namespace Sakura.Core
{
    public class CustomMonoBehaviour : MonoBehaviour
    {

    }
}
