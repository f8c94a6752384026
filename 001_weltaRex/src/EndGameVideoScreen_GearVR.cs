/*
 * Extends the video screen's Show and Hide to switch its colliders as well, so a hidden screen
 * stops taking physics raycast hits.
 */
using UnityEngine;

namespace weltaRex {
    public class EndGameVideoScreen_GearVR : EndGameVideoScreen {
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
