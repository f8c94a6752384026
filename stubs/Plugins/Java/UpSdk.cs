// Stand-in of the partner's ("uppl") Java SDK that UPSdk bridges to: init(context) and
// getPlayUrl(mid, sid, fid, mtype), which gives the partner's stream address of a programme.
namespace com.uppl.sdk
{
    public class UpSdk
    {
        public static void init(object ctx) { }

        public static string getPlayUrl(string mid, string sid, string fid, string mtype)
        {
            return "http://stream.uppl.example/vod/" + mid + "/" + sid + "/" + fid + ".mp4?mtype=" + mtype;
        }
    }
}
