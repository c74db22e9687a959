/*
 * Keeps a serialized list of parallax settings and, on each frame's Update, asks every entry in
 * list order to recompute and move its own target transform.
 */
namespace Sakura.Core.Effects {
   using System.Collections.Generic;
   using UnityEngine;

   public class ParallaxManager : Singleton<ParallaxManager> {
      [HideInInspector]
      [SerializeField]
      private List<ParallaxSettings> _parallaxedItems;

      public List<ParallaxSettings> ParallaxedItems {
         get { return _parallaxedItems;  }
         set { _parallaxedItems = value; }
      }

      void Update() {
         foreach (ParallaxSettings parallaxSet in _parallaxedItems) {
            parallaxSet.UpdatePosition();
         }
      }
   }
}
