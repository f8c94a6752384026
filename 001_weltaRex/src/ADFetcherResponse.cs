namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// Result of one fetch. The error is read once from the Java side; ads are wrapped on request.
    /// </summary>
    public class ADFetcherResponse
    {
        private AndroidJavaObject javaObject;

        internal ADFetcherResponse(AndroidJavaObject javaObject)
        {
            this.javaObject = javaObject;
        }

        public ADFetcherErrorType GetError()
        {
            return (ADFetcherErrorType)javaObject.Call<int>("getError");
        }

        public int GetADCount()
        {
            return javaObject.Call<int>("getADCount");
        }

        public AD GetAD(int index)
        {
            return AD.CreateInstance(javaObject.Call<AndroidJavaObject>("getAD", index));
        }
    }
}
