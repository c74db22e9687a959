/*
 * Returns a new vector with optional amounts added to x, y and z.
 */
using UnityEngine;

namespace Sakura.Core
{
	public static class Vector3Extension 
	{
		public static Vector3 GetOffsettedValue(this Vector3 thisVector3, float x = 0f, float y = 0f, float z = 0f)
		{
			return new Vector3(thisVector3.x + x, thisVector3.y + y, thisVector3.z + z);
		}
    }
}
