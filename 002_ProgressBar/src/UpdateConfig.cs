using System.Collections.Generic;

/// <summary>
/// Update description with per-file entries. The parameterless constructor sets the defaults
/// "0.0.0", 0 and "Android", so a deserializer can create the object before filling its fields.
/// </summary>
public class UpdateConfig
{
    /// <summary>
    /// 版本
    /// </summary>
    public string Version;
    /// <summary>
    /// 大版本号
    /// </summary>
    public int VersionCode;
    /// <summary>
    /// 平台
    /// </summary>
    public string Platform;
    /// <summary>
    /// android 内部地址
    /// </summary>
    public string AndroidInner;
    /// <summary>
    /// android 外部地址
    /// </summary>
    public string AndroidRelease;

    public Dictionary<string, string> Files;
    public UpdateConfig(string version, int versionCode, string platform)
    {
        Version = version;
        VersionCode = versionCode;
        Platform = platform;
        // Files is non-null after either constructor.
        Files = new Dictionary<string, string>();
    }

    public UpdateConfig()
    {
        Version = "0.0.0";
        VersionCode = 0;
        Platform = "Android";
        Files = new Dictionary<string, string>();
    }
}
