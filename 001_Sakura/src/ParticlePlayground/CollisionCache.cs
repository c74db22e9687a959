/*
 * Keeps per-particle collision records as parallel arrays of one size, where slot i describes
 * particle i. Set records a hit. SetSticky also stores the hit point, pushed out along the normal,
 * in the hit transform's local space, so that UpdateStickyPosition can turn it back into a world
 * position that follows the moving object. Reset and ClearCollisions clear only the flags and
 * leave the other arrays' data in place.
 */
using UnityEngine;

namespace ParticlePlayground
{
    [System.Serializable]
    public class CollisionCache
    {
        [HideInInspector] public bool[] hasCollided;
        [HideInInspector] public Vector3[] collisionPosition;
        [HideInInspector] public Vector3[] collisionNormal;
        [HideInInspector] public Transform[] collisionTransform;
        [HideInInspector] public GameObject[] collisionGameObject;
        [HideInInspector] public Vector3[] collisionTransformPosition;
        [HideInInspector] public Vector3[] stickyPosition;

        public CollisionCache(int amount)
        {
            hasCollided = new bool[amount];
            collisionPosition = new Vector3[amount];
            collisionNormal = new Vector3[amount];
            collisionTransform = new Transform[amount];
            collisionGameObject = new GameObject[amount];
            collisionTransformPosition = new Vector3[amount];
            stickyPosition = new Vector3[amount];
        }

        public void Set(int index, Vector3 position, Vector3 normal, Transform transform)
        {
            // Wraps the index onto the array length; with 100 slots, index 105 writes slot 5.
            index %= hasCollided.Length;

            hasCollided[index] = true;
            collisionPosition[index] = position;
            collisionNormal[index] = normal;
            collisionTransform[index] = transform;
            collisionGameObject[index] = transform.gameObject;
        }

        public void SetSticky(int index, Vector3 position, Vector3 normal, float offset, Transform transform)
        {
            index %= hasCollided.Length;

            hasCollided[index] = true;
            collisionPosition[index] = position;
            collisionNormal[index] = normal;
            collisionTransform[index] = transform;
            collisionGameObject[index] = transform.gameObject;
            // For example, an offset of 0.1 stores the point 0.1 units off the surface, in local
            // space, so it stays attached as the object moves.
            collisionTransformPosition[index] = transform.InverseTransformPoint(position + (collisionNormal[index] * offset));
        }

        
        public void UpdateStickyPosition(int index)
        {
            index %= stickyPosition.Length;

            // A destroyed or inactive hit object clears the flag instead, which ends the stick.
            if (collisionGameObject[index] != null && collisionGameObject[index].activeSelf &&
                collisionGameObject[index].activeInHierarchy)
            {
                stickyPosition[index] = collisionTransform[index].TransformPoint(collisionTransformPosition[index]);
            }
            else
            {
                hasCollided[index] = false;
            }
        }

        public void Reset(int index)
        {
            index %= hasCollided.Length;

            hasCollided[index] = false;
        }

        public void ClearCollisions()
        {
            for (int i = 0; i < hasCollided.Length; i++)
            {
                hasCollided[i] = false;
            }
        }

        public CollisionCache Clone()
        {
            // The constructor's fresh arrays are replaced by clones. Array.Clone is shallow, so
            // the copy shares the same Transform and GameObject references.
            return new CollisionCache(collisionPosition.Length)
            {
                hasCollided = (bool[])hasCollided.Clone(),
                collisionPosition = (Vector3[])collisionPosition.Clone(),
                collisionNormal = (Vector3[])collisionNormal.Clone(),
                collisionTransform = (Transform[])collisionTransform.Clone(),
                collisionGameObject = (GameObject[])collisionGameObject.Clone(),
                collisionTransformPosition = (Vector3[])collisionTransformPosition.Clone(),
                stickyPosition = (Vector3[])stickyPosition.Clone()
            };
        }
    }
}
