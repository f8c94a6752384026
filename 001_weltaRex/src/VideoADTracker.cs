namespace weltaRex
{
    using UnityEngine;

#if !UNITY_EDITOR && UNITY_ANDROID
    using AndroidJavaClass = UnityEngine.AndroidJavaClass;
    using AndroidJavaObject = UnityEngine.AndroidJavaObject;
#endif

    public class VideoADTracker
    {
        private AndroidJavaObject   javaObject;

        private ADTracker           startedTracker;
        private ADTracker           completedTracker;
        private VideoADPercentageTracker[] percentageTrackers;
        private VideoADActionTracker[]     actionTrackers;

        private bool                toGetStartedTracker = true;
        private bool                toGetCompletedTracker = true;
        private bool                toGetPercentageTracker = true;
        private bool                toGetActionTracker = true;

        
        internal static VideoADTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (null == javaObject)
            {
                return null;
            }

            return new VideoADTracker(javaObject);
        }

        private VideoADTracker(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        public ADTracker GetStartedTracker()
        {
            PrepareStartedTracker();
            return this.startedTracker;
        }

        public ADTracker GetCompletedTracker()
        {
            PrepareCompletedTracker();
            return this.completedTracker;
        }

        public bool FindPercentageTracker(int percentage, int findBeginIndex, ref int index)
        {
            PreparePercentageTracker();
            if (percentageTrackers != null)
            {
                for (int i = findBeginIndex; i < percentageTrackers.Length; ++i)
                {
                    if (percentage >= percentageTrackers[i].GetPercentage())
                    {
                        index = i;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool FindActionTracker(string targetAction, ref int index, ref VideoADActionTracker actionTracker)
        {
            PrepareActionTracker();
            if (actionTrackers != null)
            {
                for (int i = 0; i < actionTrackers.Length; ++i)
                {
                    if (string.Equals(actionTrackers[i].GetAction(), targetAction, System.StringComparison.OrdinalIgnoreCase))
                    {
                        index = i;
                        actionTracker = actionTrackers[i];
                        return true;
                    }
                }
            }
            return false;
        }


        private void PrepareStartedTracker()
        {
            if (toGetStartedTracker)
            {
                toGetStartedTracker = false;
                AndroidJavaObject startedTrackerJavaObject = javaObject.Call<AndroidJavaObject>("getStartedTracker");
                this.startedTracker = ADTracker.CreateInstance(startedTrackerJavaObject);
            }
        }

        private void PrepareCompletedTracker()
        {
            if (toGetCompletedTracker)
            {
                toGetCompletedTracker = false;
                AndroidJavaObject completedTrackerJavaObject = javaObject.Call<AndroidJavaObject>("getCompletedTracker");
                this.completedTracker = ADTracker.CreateInstance(completedTrackerJavaObject);
            }
        }

        private void PreparePercentageTracker()
        {
            if (toGetPercentageTracker)
            {
                toGetPercentageTracker = false;
                int percentageCount = javaObject.Call<int>("getPercentageTrackerCount");
                if (percentageCount > 0)
                {
                    this.percentageTrackers = new VideoADPercentageTracker[percentageCount];
                    for (int i = 0; i < percentageCount; ++i)
                    {
                        AndroidJavaObject percentageTrackerJavaObject = javaObject.Call<AndroidJavaObject>("getPercentageTracker", i);
                        this.percentageTrackers[i] = VideoADPercentageTracker.CreateInstance(percentageTrackerJavaObject);
                    }
                }
            }
        }

        private void PrepareActionTracker()
        {
            if (toGetActionTracker)
            {
                toGetActionTracker = false;
                int actionCount = javaObject.Call<int>("getActionTrackerCount");

                if (actionCount > 0)
                {
                    this.actionTrackers = new VideoADActionTracker[actionCount];
                    for (int i = 0; i < actionCount; ++i)
                    {
                        AndroidJavaObject actionTrackerJavaObject = javaObject.Call<AndroidJavaObject>("getActionTracker", i);
                        this.actionTrackers[i] = VideoADActionTracker.CreateInstance(actionTrackerJavaObject);
                    }
                }
            }
        }
    }
}
