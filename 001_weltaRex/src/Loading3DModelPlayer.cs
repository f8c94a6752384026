/*
 * Declares Play, which takes a string array, and IsTriggered, for subclasses to implement.
 */
using UnityEngine;

namespace weltaRex {
    public abstract class Loading3DModelPlayer : MonoBehaviour {
        public abstract void Play( string[] parameters );
        public abstract bool IsTriggered();
    }
}
