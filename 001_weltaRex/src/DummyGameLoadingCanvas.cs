/*
 * A GameLoadingCanvas whose overrides do nothing, and whose empty Start keeps the base Start from
 * filling in any UI.
 */
namespace weltaRex
{
    using UnityEngine;

    public class DummyGameLoadingCanvas : GameLoadingCanvas
    {
        void Start()
        {
        }

        public override void SetAlpha(float alpha)
        {
        }

        public override void StartUpdateLoadingStatus()
        {
        }

        public override void StopUpdateLoadingStatus()
        {
        }
    }
}
