using UnityEngine;

/// <summary>
/// 通用小工具
/// </summary>
public static class Helper
{
    /// <summary>
    /// Table flags are numbers: 0 is false, anything else true.
    /// </summary>
    public static bool IsTrue(int value)
    {
        return value != 0;
    }

    public static Vector3 CopyPosZ(Vector3 pos, float z)
    {
        return new Vector3(pos.x, pos.y, z);
    }

    /// <summary>
    /// 取名字末尾的数字: the last n characters, e.g. "item5" gives 5.
    /// </summary>
    public static int SubEndNum(string name, int n = 1)
    {
        return int.Parse(name.Substring(name.Length - n));
    }

    /// <summary>
    /// Shortens a title for a tile: more than 8 characters are cut to 8 and "..".
    /// </summary>
    public static string ToShortName(string name)
    {
        return MyMonoTools.StringTrunCat(name, 8, "..");
    }
}
