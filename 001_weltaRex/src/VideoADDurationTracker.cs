using UnityEngine;

namespace weltaRex
{
    /// <summary>
    /// ```
    /// {
    ///   "getStartTime": {
    ///     "description": "Get the start time of the tracker.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "float",
    ///       "description": "Returns the start time of the tracker."
    ///     }
    ///   },
    ///   "getEndTime": {
    ///     "description": "Get the end time of the tracker.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "float",
    ///       "description": "Returns the end time of the tracker."
    ///     }
    ///   },
    ///   "isRepeated": {
    ///     "description": "Check whether the tracker is repeated.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "boolean",
    ///       "description": "Returns whether the tracker is repeated."
    ///     }
    ///   },
    ///   "getInterval": {
    ///     "description": "Get the repeated interval of the tracker.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "float",
    ///       "description": "Returns the repeated interval of the tracker."
    ///     }
    ///   }
    /// }
    /// ```
    /// </summary>
    public class VideoADDurationTracker: ADTracker
    {
        /// <summary>
        /// A null Java object yields a null tracker rather than an empty wrapper, so callers must
        /// check for null before using any getter.
        /// </summary>
        internal static VideoADDurationTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (javaObject == null)
            {
                return null;
            }

            return new VideoADDurationTracker(javaObject);
        }

        /// <summary>
        /// Private so instances come only through CreateInstance, which screens out a null Java
        /// object.
        /// </summary>
        private VideoADDurationTracker(AndroidJavaObject javaObject) : base(javaObject)
        {
        }

        /// <summary>
        /// Get the start time of the tracker.
        /// </summary>
        /// <returns>Returns the start time of the tracker.</returns>
        public float GetStartTime()
        {
            // Every getter here queries the Java object afresh on each call and nothing is cached.
            // Polling one every frame therefore costs one Java call per getter per frame.
            return javaObject.Call<float>("getStartTime");
        }

        /// <summary>
        /// Get the end time of the tracker.
        /// </summary>
        /// <returns>Returns the end time of the tracker.</returns>
        public float GetEndTime()
        {
            return javaObject.Call<float>("getEndTime");
        }

        /// <summary>
        /// Check whether the tracker is repeated.
        /// </summary>
        /// <returns>Returns whether the tracker is repeated.</returns>
        public bool IsRepeated()
        {
            return javaObject.Call<bool>("isRepeated");
        }

        /// <summary>
        /// Get the repeated interval of the tracker.
        /// </summary>
        /// <returns>Returns the repeated interval of the tracker.</returns>
        public float GetInterval()
        {
            return javaObject.Call<float>("getInterval");
        }
    }
}
