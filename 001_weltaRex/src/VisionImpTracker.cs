/*
 * Decides on each FixedUpdate call whether an object counts as seen: it must lie within
 * visionValidDegree of the main camera's forward direction and look large enough from the camera.
 * transformChanged supplies the object's transform and size, the setters tune both thresholds, and
 * the result, true or false, goes to the registered IVisionImpTrackerUpdate on every call.
 */
namespace weltaRex
{
    using UnityEngine;

    public interface IVisionImpTrackerUpdate
    {
        void OnVisionValid(bool bValid);
    }

    public class VisionImpTracker : ScriptableObject
    {
        Transform GOTransform = null;
        Vector2 GORect = new Vector2();
        float visionValidDegree = 60.0f;
        double visionValidRatio = 0.1f;
        IVisionImpTrackerUpdate visionUpdater = null;

        public void setValidDegree(float degree)
        {
            visionValidDegree = degree;
        }

        public void setValidRatio(double ratio)
        {
            visionValidRatio = ratio;
        }

        public void setVITrackerUpdater(IVisionImpTrackerUpdate updater)
        {
            visionUpdater = updater;
        }

        public void transformChanged(Transform gameObjectTransform, Vector2 gameObjectRect)
        {
            GOTransform = gameObjectTransform;
            GORect = gameObjectRect;
        }

        bool isValidRatio()
        {
            if (GOTransform == null)
            {
                ADLogger.Instance.I("GOTransform is null");
                return false;
            }

            Transform cameraTrans = Camera.main.transform;
            float visionRadius = Vector3.Distance(cameraTrans.position, GOTransform.position);
            
            // Both sides divided by the camera distance must beat the ratio: a 2 by 1 object at
            // distance 5 gives 0.4 and 0.2, valid at the default 0.1, while at distance 15 it
            // gives 0.133 and 0.067 and fails.
            if (GORect.x / visionRadius > visionValidRatio && GORect.y / visionRadius > visionValidRatio)
            {
                return true;
            }
            return false;
        }

        public void FixedUpdate()
        {
            Transform cameraTrans = Camera.main.transform;
            // Angle in degrees between the camera's forward direction and the direction to the
            // object; with the default 60 the object must lie within 60 degrees of the view
            // centre.
            float delta = Vector3.Angle((GOTransform.position - cameraTrans.position), cameraTrans.forward);

            bool bValid = false;

            if (delta < visionValidDegree && isValidRatio())
            {
                bValid = true;
            }

            if(visionUpdater != null)
                visionUpdater.OnVisionValid(bValid);
        }
    }
}
