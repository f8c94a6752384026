namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// The SDK's log: info, warning and error lines go to Unity's log with one tag.
    /// </summary>
    public class ADLogger
    {
        const string TAG = "[weltaRex]";

        static ADLogger instance = null;

        public static ADLogger Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new ADLogger();
                }
                return instance;
            }
        }

        public void I(string message)
        {
            Debug.Log(TAG + message);
        }

        public void W(string message)
        {
            Debug.LogWarning(TAG + message);
        }

        public void E(string message)
        {
            Debug.LogError(TAG + message);
        }
    }
}
