namespace weltaRex
{
    using UnityEngine;

#if !UNITY_EDITOR && UNITY_ANDROID
    using AndroidJavaClass = UnityEngine.AndroidJavaClass;
    using AndroidJavaObject = UnityEngine.AndroidJavaObject;
#endif

    public class VideoADPercentageTracker : ADTracker
    {
        internal static VideoADPercentageTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (null == javaObject)
            {
                return null;
            }

            return new VideoADPercentageTracker(javaObject);
        }

        private VideoADPercentageTracker(AndroidJavaObject javaObject)
            : base(javaObject)
        {
        }

        public int GetPercentage()
        {
            return javaObject.Call<int>("getPercentage");
        }
    }
}
