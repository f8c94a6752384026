/// <summary>
/// Holds an app's package name, display name and icon path; IsComplete is true only when Name and
/// IconPath are both non-empty.
/// </summary>
public class AppInfo
{
    public AppInfo() {}

	public AppInfo(string packageName, string name = "", string iconPath = "")
	{
		PackageName = packageName;
		Name = name;
		IconPath = iconPath;
	}

	public string PackageName { get; set; }
	public string Name { get; set; }
	public string IconPath { get; set; }
	public bool IsComplete
	{
		get
		{
			return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(IconPath);
		}
	}
}
