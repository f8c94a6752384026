/*
 * Serializable parameterless UnityEvent, so completion listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

namespace ProgressBar.Utils
{

    [System.Serializable]
    public class OnCompleteEvent : UnityEvent { }
}
