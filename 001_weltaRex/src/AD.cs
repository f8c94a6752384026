/*
 * Wraps the Java objects of one fetched ad behind typed getters. The factory methods turn a null
 * Java object into a null wrapper, so callers test the returned AD, ADImage or ADVideo for null
 * rather than the Java reference. Every getter forwards to the Java method of the same name on
 * each call, with nothing cached, except the video tracker, which is fetched only once per AD.
 */
namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// One fetched ad: its texts, image, video and trackers, all read from the Java side.
    /// </summary>
    public class AD
    {
        /// <summary>
        /// Set once by the constructor and never null, because CreateInstance returns null before
        /// constructing when the Java object is missing.
        /// </summary>
        private AndroidJavaObject javaObject;
        private VideoADTracker videoADTracker;
        /// <summary>
        /// Marks whether the tracker is still to be fetched; a separate flag is needed because a
        /// null tracker is a valid cached answer that must not trigger another Java call.
        /// </summary>
        private bool toGetVideoADTracker = true;

        internal static AD CreateInstance(AndroidJavaObject javaObject)
        {
            if (null == javaObject)
            {
                return null;
            }

            return new AD(javaObject);
        }

        private AD(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        public string GetTitle()
        {
            return javaObject.Call<string>("getTitle");
        }

        public float GetRating()
        {
            return javaObject.Call<float>("getRating");
        }

        /// <summary>
        /// Seconds of playback after which the ad may be skipped; negative when it may not.
        /// </summary>
        public int GetSkipOffset()
        {
            return javaObject.Call<int>("getSkipOffset");
        }

        public ADImage GetImage()
        {
            // Builds a new wrapper on every call; it is null when the Java side returns no image.
            return ADImage.CreateInstance(javaObject.Call<AndroidJavaObject>("getImage"));
        }

        /// <summary>
        /// Null for an ad without video.
        /// </summary>
        public ADVideo GetVideo()
        {
            return ADVideo.CreateInstance(javaObject.Call<AndroidJavaObject>("getVideo"));
        }

        public void FireVideoStartedTracking()
        {
            javaObject.Call("fireVideoStartedTracking");
        }

        public void FireVideoCompletedTracking()
        {
            javaObject.Call("fireVideoCompletedTracking");
        }

        public VideoADTracker GetVideoADTracker()
        {
            // After the first call, later calls return the same tracker, even a null one, without
            // calling Java again.
            if (toGetVideoADTracker)
            {
                toGetVideoADTracker = false;
                videoADTracker = VideoADTracker.CreateInstance(javaObject.Call<AndroidJavaObject>("getVideoADTracker"));
            }
            return videoADTracker;
        }
    }

    public class ADImage
    {
        private AndroidJavaObject javaObject;

        internal static ADImage CreateInstance(AndroidJavaObject javaObject)
        {
            return null == javaObject ? null : new ADImage(javaObject);
        }

        private ADImage(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        public string GetURL()
        {
            return javaObject.Call<string>("getURL");
        }
    }

    public class ADVideo
    {
        private AndroidJavaObject javaObject;

        internal static ADVideo CreateInstance(AndroidJavaObject javaObject)
        {
            return null == javaObject ? null : new ADVideo(javaObject);
        }

        private ADVideo(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        public string GetURL()
        {
            return javaObject.Call<string>("getURL");
        }
    }
}
