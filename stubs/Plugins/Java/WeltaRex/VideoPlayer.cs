// Stand-in of the device's Java media player that part 001's MediaPlayerCtrl drives through
// AndroidJavaObject (com.weltarex.vrad.VideoPlayer), over the shared decoder stand-in. States:
// 0 idle, 1 loading, 2 ready, 3 playing, 4 paused, 5 stopped, 6 end, 7 error.
using StandIn.Video;

namespace com.weltarex.vrad
{
    public class VideoPlayer
    {
        readonly MediaDecoder decoder = new MediaDecoder();
        public void load(string path) { decoder.Load(path); }
        public void play() { decoder.Play(); }
        public void pause() { decoder.Pause(); }
        public void stop() { decoder.Stop(); }
        public void release() { decoder.Unload(); }
        public int getState() => (int)decoder.Current;
        public string getPath() => decoder.Path;
        public string getError() => decoder.ErrorText;
        public long getDuration() => decoder.DurationMs;
        public long getCurrentPosition() => decoder.PositionMs;
        public int getVideoWidth() => decoder.Width;
        public int getVideoHeight() => decoder.Height;
    }
}
