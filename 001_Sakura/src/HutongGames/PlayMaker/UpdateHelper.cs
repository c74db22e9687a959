/*
 * Offers a static SetDirty call that takes an Fsm and returns immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker {
    public class UpdateHelper {
        public UpdateHelper() {         
        }

        public static void SetDirty(Fsm fsm) {

        }
    }
}
