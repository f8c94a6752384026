namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// Base of the tracker wrappers. Parameters set here are kept by the Java tracker and sent with
    /// its next hit.
    /// </summary>
    public class ADTracker
    {
        protected AndroidJavaObject javaObject;

        internal static ADTracker CreateInstance(AndroidJavaObject javaObject)
        {
            if (null == javaObject)
            {
                return null;
            }

            return new ADTracker(javaObject);
        }

        protected ADTracker(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        internal void SetParameter(ADTrackerParameterType type, string value)
        {
            javaObject.Call("setParameter", (int)type, value);
        }

        public void Fire()
        {
            javaObject.Call("fire");
        }
    }
}
