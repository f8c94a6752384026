/*
 * Holds the ad ID, the position ID and the next scene name, reached through the static Instance
 * that the constructor sets.
 */
using UnityEngine;

namespace weltaRex {
    public class EndGameConfig : MonoBehaviour {
        public string AD_ID;
        public string Position_ID;
        public string NextSceneName;

        internal static EndGameConfig Instance;

        private EndGameConfig() {
            Instance = this;
        }
    }
}
