using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 配置表: a table is a JSON array of rows, the asset of that name in the loaded "tables" bundle or
/// Resources/tables/&lt;name&gt;, read on first use.
/// </summary>
public class TableManager<T> where T : TableRow
{
    private string _name;
    private T[] _rows;

    protected TableManager(string name)
    {
        _name = name;
    }

    public T[] GetAllItem()
    {
        if (_rows == null)
        {
            // The "tables" bundle that Hotfix preloads comes first; the app's resources otherwise.
            string error;
            AssetBundle bundle = AssetBundles.AssetBundleManager.GetLoadedAssetBundle(BundleDef.Table, out error);
            TextAsset text = bundle != null ? bundle.LoadAsset<TextAsset>(_name) : null;
            if (text == null)
            {
                text = Resources.Load<TextAsset>("tables/" + _name);
            }
            if (text == null)
            {
                Debug.LogError("TableManager 没有找到表:" + _name);
                return new T[0];
            }
            _rows = JsonMapper.ToObject<T[]>(text.text);
        }
        return _rows;
    }

    /// <summary>
    /// null when no row has this id.
    /// </summary>
    public T GetItem(int id)
    {
        return Array.Find(GetAllItem(), row => row.id == id);
    }
}

public class TableRow
{
    public int id;
}

/// <summary>
/// 顶部菜单: ids 1..4 follow HomeEnum.TopMenuState (recommend, IMAX, VR, 3D); code is the menu code
/// of the category list.
/// </summary>
public class TopMenuConfigRow : TableRow
{
    public string code;
    public string name;
}

public class TopMenuConfigManager : TableManager<TopMenuConfigRow>
{
    public TopMenuConfigManager() : base("TopMenuConfig") { }
}

/// <summary>
/// 桌面快捷方式: a recent video (program_id, video_name) or a recent app (package_name, with its name
/// in video_name).
/// </summary>
public class AppShortcutRow : TableRow
{
    public int program_id;
    public string video_name;
    public string package_name;
    public string category_id;
}

public class AppShortcutTableManager : TableManager<AppShortcutRow>
{
    public AppShortcutTableManager() : base("AppShortcut") { }
}

public enum GazeType
{
    None,
    Icon,
    Animation
}

/// <summary>
/// 交互配置: gaze fill time, tip, reticle look and whether the object can be clicked; close_id is the
/// row used while the object is toggled on.
/// </summary>
public class InteractiveRow : TableRow
{
    public float progress_time;
    public int show_tips;
    public string desc;
    public int gaze_type;
    public string icon;
    public string animation;
    public int click_able;
    public int close_id;

    public bool IsGazeType(GazeType type)
    {
        return gaze_type == (int)type;
    }
}

public class InteractiveTableManager : TableManager<InteractiveRow>
{
    public InteractiveTableManager() : base("Interactive") { }
}
