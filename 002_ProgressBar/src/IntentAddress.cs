/// <summary>
/// 取得接口地址
/// </summary>
public class IntentAddress
{
    //正式环境
    public static string Address
    {
        get
        {
            // Every request path in HttpCamera is appended to this value. With the flag true, the
            // first address is returned.
            bool isProduction = true;
            //切换环境
            if (isProduction)
            {
				return "http://future.videoservice.example/api";//正式环境
            }
            //测试环境
            return "http://192.168.1.222:8080/VRFutureAPI";
        }
    }
}
