using UnityEngine;

namespace Sakura.Core
{
    public static class ColorExtension
    {
        /// <summary>
        /// Gets a new instance of color that has new alpha value, only if the value is in between 0 and 1, else
        /// returns white
        /// </summary>
        /// <param name="color"> Requesting color object. </param>
        /// <param name="alpha"> Value between in between 0f - 1f for alpha  </param>
        /// <returns> New Color instance with new Alpha value </returns>
        public static Color GetColorWithNewAlpha(this Color color, float alpha)
        {
            // Out of range alpha gives white rather than a clamped value, so callers must pass 0
            // to 1.
            if (alpha < 0f || alpha > 1f)
            {
                return Color.white;
            }

            return new Color(color.r, color.g, color.b, alpha);
        }

        /// <summary>
        /// Gets a new instance of color that has new alpha value, only if the value is in between 0 and 255, else
        /// returns white
        /// </summary>
        /// <param name="color"> Requesting color object. </param>
        /// <param name="alpha"> Value between in between 0 - 255 for alpha  </param>
        /// <returns> New Color instance with new Alpha value </returns>
        public static Color GetColorWithNewAlpha(this Color color, int alpha)
        {
            if (alpha < 0 || alpha > 255)
            {
                return Color.white;
            }

            // Scales byte alpha into 0 to 1; 128 gives about 0.502.
            return new Color(color.r, color.g, color.b, alpha / 255f);
        }
    }
}
