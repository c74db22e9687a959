/*
 * Empty Unity PropertyAttribute subclass that custom inspector attributes can derive from.
 */
using UnityEngine;

namespace Sakura.Core
{
	public class CustomPropertyAttribute : PropertyAttribute
	{

	}
}
