/*
 * Shared constants and small helpers: joining paths with a forward slash, asset bundle and update
 * file names, scene names, bundle names, and a sentinel for invalid ids with its check.
 */
using UnityEngine;

public class CommonHelper
{
	public static string CombinePath( string path1, string path2 )   
	{
        // Joins with "/" on every platform and does not trim existing separators, so "a/" and "b"
        // give "a//b".
        return path1 + "/" + path2;
	}
}
#region ConstDef
public class ConstDef
{
    public const string EditorAssetBundlesBuildPath = "AssetBundles"; // 硬编码到编辑器AssetBundleHelper的"导出AssetBundle"功能
    public const string UpdateConfigName = "UpdateConfig.txt"; // 自动更新配置文件的名字
    public const string LocalBundleServer = "LocalBundleServer.txt"; // 本地文件服务器的地址
    public const string PatchZipSuffix = "_patch.zip";
    // 客户端AssetBundle装载目录
    public static string AssetBundlesBuildPath
    {
        // In the editor dataPath is the Assets folder, so this resolves to an AssetBundles folder
        // beside it in the project root.
        get { return Application.dataPath + "/../" + EditorAssetBundlesBuildPath; }
    }
}
#endregion ConstDef

#region SceneDef
public class SceneDef
{
    public const string Startup = "Startup";
    public const string MainHall = "MainHall";
    public const string Chess = "Chess";
    public const string Cinema = "Cinema";
    public const string Aerospace = "Aerospace";
}
#endregion SceneDef

#region BunldeName
public class BundleDef
{
    public const string Table = "tables";                   // 游戏表格
	public const string InteractiveUI = "interactive-ui";   // 带业务逻辑的UI预设座位根节点
}
#endregion

#region NumDef
public class NumDef
{
    /// <summary>
    /// IsInvalid compares only against -1, so other negative ids count as valid.
    /// </summary>
    public const int InvalidID = -1;
    public static bool IsInvalid( int id )
    {
        return InvalidID == id;
    }
}
#endregion
