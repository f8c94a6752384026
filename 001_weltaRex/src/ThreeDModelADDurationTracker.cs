using UnityEngine;

namespace weltaRex
{
    /// <summary>
    /// ```
    /// {
    ///   "getDuration": {
    ///     "description": "Get the duration of the 3D model.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "float",
    ///       "description": "Returns the duration of the 3D model."
    ///     }
    ///   }
    /// }
    /// ```
    /// </summary>
    public class ThreeDModelADDurationTracker: ADTracker
    {
        /// <summary>
        /// Returns null instead of a wrapper when the Java side gives no object, so callers must
        /// check the result for null.
        /// </summary>
        internal static ThreeDModelADDurationTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (javaObject == null)
            {
                return null;
            }

            return new ThreeDModelADDurationTracker(javaObject);
        }

        private ThreeDModelADDurationTracker(AndroidJavaObject javaObject) : base(javaObject)
        {
        }

        /// <summary>
        /// Get the duration of the 3D model.
        /// </summary>
        /// <returns>Returns the duration of the 3D model.</returns>
        public float GetDuration()
        {
            // Each call goes across to the Java object; the value is not cached on this side.
            return javaObject.Call<float>("getDuration");
        }
    }
}
