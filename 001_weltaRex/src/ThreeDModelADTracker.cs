using UnityEngine;

namespace weltaRex
{
    /// <summary>
    /// ```
    /// {
    ///   "getStartedTracker": {
    ///     "description": "Get the tracker of starting showing the 3D model.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ADTracker",
    ///       "description": "Returns the tracker of starting showing the 3D model."
    ///     }
    ///   },
    ///   "getCompletedTracker": {
    ///     "description": "Get the tracker of playing the 3D model completely.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ADTracker",
    ///       "description": "Returns the tracker of playing the 3D model completely."
    ///     }
    ///   },
    ///   "getSkipTracker": {
    ///     "description": "Get the tracker of the user skipping the 3D model.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ADTracker",
    ///       "description": "Returns the tracker of the user skipping the 3D model."
    ///     }
    ///   },
    ///   "getDurationTracker": {
    ///     "description": "Get the tracker of the 3D model duration.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ThreeDModelADDurationTracker",
    ///       "description": "Returns the tracker of the 3D model duration."
    ///     }
    ///   },
    ///   "getEngagementTracker": {
    ///     "description": "Get the tracker of playing the 3D model with user engagement.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ADTracker",
    ///       "description": "Returns the tracker of playing the 3D model with user engagement."
    ///     }
    ///   },
    ///   "getFocusTracker": {
    ///     "description": "Get the tracker of the user focusing on the 3D model.",
    ///     "parameters": {
    ///     },
    ///     "return": {
    ///       "type": "weltaRex.ADTracker",
    ///       "description": "Returns the tracker of the user focusing on the 3D model."
    ///     }
    ///   }
    /// }
    /// ```
    /// </summary>
    public class ThreeDModelADTracker
    {
        /// <summary>
        /// Fixed at construction and never null, since CreateInstance refuses a null object. Every
        /// sub-tracker below is fetched from it once and then reused.
        /// </summary>
        private AndroidJavaObject javaObject;

        private ADTracker startedTracker;

        private ADTracker completedTracker;

        private ADTracker skipTracker;

        private ThreeDModelADDurationTracker durationTracker;

        private ADTracker engagementTracker;

        private ADTracker focusTracker;

        /// <summary>
        /// Null in gives null out, so a missing 3D-model tracker appears as a null reference rather
        /// than a wrapper that fails on its first call.
        /// </summary>
        internal static ThreeDModelADTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (javaObject == null)
            {
                return null;
            }

            return new ThreeDModelADTracker(javaObject);
        }

        /// <summary>
        /// One flag per sub-tracker, true until its first fetch. A separate flag is needed because
        /// a fetched tracker may itself be null. Testing the field for null instead would repeat
        /// the Java lookup on every call for a tracker the Java side does not have.
        /// </summary>
        bool toGetStartedTracker = true;

        bool toGetCompletedTracker = true;

        bool toGetSkipTracker = true;

        bool toGetDurationTracker = true;

        bool toGetEngagementTracker = true;

        bool toGetFocusTracker = true;

        /// <summary>
        /// Private so construction always goes through CreateInstance.
        /// </summary>
        private ThreeDModelADTracker(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        /// <summary>
        /// Get the tracker of starting showing the 3D model.
        /// </summary>
        /// <returns>Returns the tracker of starting showing the 3D model.</returns>
        public ADTracker GetStartedTracker()
        {
            // The getters fetch lazily. The first call does the Java lookup, and later calls
            // return that same wrapper, or that same null.
            PrepareStartedTracker();

            return startedTracker;
        }

        /// <summary>
        /// Get the tracker of playing the 3D model completely.
        /// </summary>
        /// <returns>Returns the tracker of playing the 3D model completely.</returns>
        public ADTracker GetCompletedTracker()
        {
            PrepareCompletedTracker();

            return completedTracker;
        }

        /// <summary>
        /// Get the tracker of the user skipping the 3D model.
        /// </summary>
        /// <returns>Returns the tracker of the user skipping the 3D model.</returns>
        public ADTracker GetSkipTracker()
        {
            PrepareSkipTracker();

            return skipTracker;
        }

        /// <summary>
        /// Get the tracker of the 3D model duration.
        /// </summary>
        /// <returns>Returns the tracker of the 3D model duration.</returns>
        public ThreeDModelADDurationTracker GetDurationTracker()
        {
            PrepareDurationTracker();

            return durationTracker;
        }

        /// <summary>
        /// Get the tracker of playing the 3D model with user engagement.
        /// </summary>
        /// <returns>Returns the tracker of playing the 3D model with user engagement.</returns>
        public ADTracker GetEngagementTracker()
        {
            PrepareEngagementTracker();

            return engagementTracker;
        }

        /// <summary>
        /// Get the tracker of the user focusing on the 3D model.
        /// </summary>
        /// <returns>Returns the tracker of the user focusing on the 3D model.</returns>
        public ADTracker GetFocusTracker()
        {
            PrepareFocusTracker();

            return focusTracker;
        }

        private void PrepareStartedTracker()
        {
            // The flag is cleared before the Java call. If that call throws, the lookup is not
            // retried and every later call returns null.
            if (toGetStartedTracker)
            {
                toGetStartedTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getStartedTracker");
                // CreateInstance turns a null Java result into a null tracker, and that null is
                // kept and returned from then on.
                startedTracker = ADTracker.CreateInstance(tempJavaObject);
            }
        }

        private void PrepareCompletedTracker()
        {
            if (toGetCompletedTracker)
            {
                toGetCompletedTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getCompletedTracker");
                completedTracker = ADTracker.CreateInstance(tempJavaObject);
            }
        }

        private void PrepareSkipTracker()
        {
            if (toGetSkipTracker)
            {
                toGetSkipTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getSkipTracker");
                skipTracker = ADTracker.CreateInstance(tempJavaObject);
            }
        }

        private void PrepareDurationTracker()
        {
            if (toGetDurationTracker)
            {
                toGetDurationTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getDurationTracker");
                // Wrapped as the duration subtype so that GetDuration is reachable; the other
                // sub-trackers are plain ADTracker.
                durationTracker = ThreeDModelADDurationTracker.CreateInstance(tempJavaObject);
            }
        }

        private void PrepareEngagementTracker()
        {
            if (toGetEngagementTracker)
            {
                toGetEngagementTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getEngagementTracker");
                engagementTracker = ADTracker.CreateInstance(tempJavaObject);
            }
        }

        private void PrepareFocusTracker()
        {
            if (toGetFocusTracker)
            {
                toGetFocusTracker = false;

                AndroidJavaObject tempJavaObject = javaObject.Call<AndroidJavaObject>("getFocusTracker");
                focusTracker = ADTracker.CreateInstance(tempJavaObject);
            }
        }
    }
}
