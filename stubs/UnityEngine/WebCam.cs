// Stand-in of the device camera: one rear camera is listed; its texture has the requested size
// and only records whether it is playing (no picture).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false } };
        public float requestedFPS { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
            this.requestedFPS = requestedFPS;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
