/*
 * Extends the tile group's Show and Hide to switch its colliders as well, so hidden tiles stop
 * taking physics raycast hits.
 */
using UnityEngine;

namespace weltaRex {
    public class EndGameSpriteController_GearVR : EndGameSpriteController {
        public Collider[]   colliders;

        public override void Hide() {
            base.Hide();
            
            foreach( Collider collider in colliders ) {
                collider.enabled = false;
            }
        }

        public override void Show() {
            base.Show();

            foreach( Collider collider in colliders ) {
                collider.enabled = true;
            }
        }
    }
}
