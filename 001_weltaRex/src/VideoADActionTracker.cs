namespace weltaRex
{
    using UnityEngine;

#if !UNITY_EDITOR && UNITY_ANDROID
    using AndroidJavaClass = UnityEngine.AndroidJavaClass;
    using AndroidJavaObject = UnityEngine.AndroidJavaObject;
#endif

    public class VideoADActionTracker : ADTracker
    {
        internal static VideoADActionTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (null == javaObject)
            {
                return null;
            }

            return new VideoADActionTracker(javaObject);
        }

        private VideoADActionTracker(AndroidJavaObject javaObject)
            : base(javaObject)
        {
        }

        public string GetAction()
        {
            return javaObject.Call<string>("getAction");
        }
    }
}
