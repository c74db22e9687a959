/*
 * Gives a sprite's size in world units from its bounds, or zero for a null sprite.
 */
using UnityEngine;

namespace Sakura.Core
{
    public static class SpriteExtension
    {
        public static Vector2 GetWorldSpaceUnitSize(this Sprite thisSprite)
        {
            if (thisSprite == null)
            {
                return Vector2.zero;
            }
            else
            {
                // max minus min gives the size of the bounds, and z is dropped when the result is
                // converted to Vector2.
                return thisSprite.bounds.max - thisSprite.bounds.min;
            }
        }
    }
}
