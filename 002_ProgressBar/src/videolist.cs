/*
 * Lists local video files from one folder and shows their names eight to a page on the textList
 * slots with a shared picture. GetFile scans the folder at start and sets up paging. pasteTexture
 * fills the slots for a range of file indexes and hides the rest, and the page buttons shift that
 * range by eight. PlayLocalVideo finds the clicked name's full path, derives a type from the name
 * with CheckLocalMovieType, stores both in public fields and loads the Cinema scene. Static
 * helpers list files, child directories and parent directories, and an enum names lens flare
 * modes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class videolist : MonoBehaviour {
    GazeInputModule gazeInputModule;

    /// <summary>
    /// Set in Awake; the Instance property reads and writes this same static field.
    /// </summary>
    public static videolist _instance;

    /// <summary>
    /// Passed to GetFiles, which prefixes it with * to form the search pattern.
    /// </summary>
    public string extension = "*.mp4";
	/// <summary>
	/// The only folder scanned; if it is not an existing directory, GetFiles tries its containing
	/// directory instead.
	/// </summary>
	private string path = "G:/video/";
    /// <summary>
    /// Full path of the chosen file, set by PlayLocalVideo just before the Cinema scene loads.
    /// </summary>
    public string playVideoPath = string.Empty;
    private string file = string.Empty;
	/// <summary>
	/// Pages count from 1, while startNum and endNum are file indexes: page 2 covers indexes 8 to
	/// 15.
	/// </summary>
	private int currentPage = 1;
    private int pageCount = 8;
    public Sprite pic;
    private string[] Localfiles;
    public int playVideoType;
    private string Currentmoviename;
    private int startNum;
    private int endNum;
    GameObject PicFist_Obj;
    /// <summary>
    /// Name slots; slot k shows the file at index startNum + k.
    /// </summary>
    public GameObject[] textList;
    private int lastPageCount;
    /// <summary>
    /// Index of the last page, counting from 0.
    /// </summary>
    private int pageNume;
    /// <summary>
    /// True only with more than eight files; when it is false, the page buttons do nothing.
    /// </summary>
    private bool IsPaging;

    MessageBox messageBox;

    public videolist Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        GetFile(extension);

        foreach (GameObject go in textList)
        {
            EventTriggerListener.Get(go).onEnter += OnPointerEnter;
            EventTriggerListener.Get(go).onExit += OnPointerExit;
        }
    }

    void Update()
    {

    }
    private void OnPointerEnter(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerEnter");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerEnter");
        }
    }

    private void OnPointerExit(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerExit");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerExit");
        }
    }
    /// <summary>
    /// Moves forward by eight files and stops once currentPage - 1 equals pageNume; e.g. 20 files
    /// give a pageNume of 2, so page 3 is the last.
    /// </summary>
    public void PageAddClick()
    {             
        if (IsPaging)
        {
            if (pageNume == (currentPage - 1))
            {
                print("已是最后一页");
            }
            else
            {
                currentPage++;
                print("currentPage=" + currentPage);
                // From page 1 to page 2: endNum becomes 16 and startNum becomes 0 + 8 = 8.
                endNum = currentPage * pageCount;
                startNum = startNum + pageCount;
                print("Debug Log PageAddClick if(IsPaging) startNum=" + startNum + "endNum=" + endNum);
                pasteTexture(startNum, endNum);
            }
        }
        else
        {
           

        }
    }

    public void PageReduceClick()
    {
        if (IsPaging)
        {
            if (currentPage == 1)
            {
                print("已是第一页");
            }
            else
            {
                currentPage--;
                print("currentPage=" + currentPage);
                endNum = currentPage * pageCount;
                // Back from page 3: startNum becomes 16 - 8 = 8 and endNum becomes 16.
                startNum = startNum - pageCount;
                print("Debug Log PageAddClick if(IsPaging) startNum=" + startNum + "endNum=" + endNum);
                pasteTexture(startNum, endNum);
            }
        }
        else
        {
           

        }
    }


    /// <summary>
    /// 检查类型
    /// </summary>
    /// <param name="localtype"></param>
    /// <returns></returns>
    public int CheckLocalMovieType(string localtype)
    {
        // The checks are case-sensitive: 360 with IMAX gives 2, 360 alone 3, IMAX alone 0, neither
        // 1; e.g. trip360.mp4 gives 3.
        int type = 0;
        if (localtype.Contains("360"))
        {
            if (localtype.Contains("IMAX"))
            {
                type = 2;
            }
            else
            {
                type = 3;
            }
        }
        else if (localtype.Contains("IMAX"))
        {
            type = 0;
        }
        else
        {
            type = 1;
        }
        return type;
    }

    /// <summary>
    /// Only the first path whose name matches exactly is played, and with no match nothing happens;
    /// GetFile must have filled Localfiles first.
    /// </summary>
    public void PlayLocalVideo(string localFilename)
    {
        int lastFilenameIndex = 0;
        for (int i = 0; i < Localfiles.Length; i++)
        {

            file = Localfiles[i];
            // Cuts the path after its last separator, leaving the file name.
            lastFilenameIndex = file.LastIndexOf('/') + 1;
            string filename = file.Substring(lastFilenameIndex);
            print("Debug Log  PlayLocalVideo filename=" + filename);
            print("Debug Log localFilename=" + localFilename);
            if (localFilename == filename)
            {
                playVideoPath = Localfiles[i];
                playVideoType = CheckLocalMovieType(localFilename);
                print(playVideoType);
                print(playVideoPath);
                // playVideoPath and playVideoType are both set before the Cinema scene loads.
                Application.LoadLevel("Cinema");
                break;
            }
        }
    }

    public void pasteTexture(int startPosition, int endPosition)
    {
        // With no files at all, the slots are left as they are.
        int fileslength = Localfiles.Length;
        if (fileslength == 0)
        {
            return;
        }
        // The break below stops at the last file, so indexes past the end are never read: with 20
        // files and start 16, at i = 19 the offset 3 equals 20 - 16 - 1 and 4 < 8, so slots 4 to 7
        // are hidden and their text cleared.
        for (int i = startPosition; i < endPosition; i++)
        {
            file = Localfiles[i];
            // A path without '/' gives -1 + 1 = 0, which keeps the whole path as the name.
            int lastFilenameIndex = file.LastIndexOf('/') + 1;
            string filename = file.Substring(lastFilenameIndex);
            // Each filled slot is reactivated, undoing any hiding left by an earlier short page.
            textList[(i - startPosition)].SetActive(true);
            textList[(i - startPosition)].GetComponent<Image>().sprite = pic;
            textList[(i - startPosition)].GetComponentInChildren<Text>().text = filename;
            print("Debug Log  GetFiles  filename=" + filename);
            if (i - startPosition == (fileslength - startPosition) - 1 && fileslength - startPosition < 8)
            {
                for (int j = fileslength - startPosition; j < 8; j++)
                {
                    textList[j].SetActive(false);
                    // Passing true lets the search reach the Text on a slot that was just
                    // deactivated.
                    textList[j].GetComponentInChildren<Text>(true).text = string.Empty;
                }
                break;
            }
        }
    }

    private void GetFile(string exten)
    {
        Localfiles = GetFiles(path, true, extension);
        // With 20 files, pageNume = 19 / 8 = 2 and lastPageCount = 20 / 8 % 8 = 2; with eight or
        // fewer files, IsPaging is false and pageNume keeps 0.
        if (Localfiles.Length > 8)
        {
            pageNume = (Localfiles.Length - 1) / 8;
            lastPageCount = Localfiles.Length / 8 % 8;
            IsPaging = true;
        }
        else
        {
            IsPaging = false;
        }

        print("pageNume=" + pageNume + "lastPageCount=" + lastPageCount);
        // Shows the first page, matching the starting values of 0 for startNum and 1 for
        // currentPage.
        pasteTexture(0, 8);
    }

    /// <summary>
    /// Gets the full list of parent directories within a file path.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>All directories up to the root containing a given file.</returns>
    private static string[] GetParentDirectories(string filePath, bool includePaths = false)
    {
        // Each step records the directory containing filePath and then moves up to it.
        List<string> paths = new List<string>();

        while (true)
        {
            // The loop ends only when a step throws, e.g. once no parent directory is left, and
            // the catch turns that into the stop.
            try
            {
                var fileInfo = new FileInfo(filePath);
                paths.Add(includePaths ? fileInfo.Directory.FullName : fileInfo.Directory.Name);
                filePath = fileInfo.Directory.FullName;
            }
            catch
            {
                break;
            }
        }

        // The directories are collected from nearest to farthest, so reversing puts the root
        // first.
        paths.Reverse();
        return paths.ToArray();
    }

    /// <summary>
    /// Gets the subdirectories in a directory path.
    /// </summary>
    /// <param name="directoryPath">The root directory.</param>
    /// <returns>All full paths to subdirectories within <paramref name="directoryPath"/>.</returns>
    private static string[] GetChildDirectories(string directoryPath, bool includePaths = false)
    {
        // A path that is not an existing directory is treated as a file path and its containing
        // directory is used; if that fails, the result is empty.
        DirectoryInfo directory;
        if (Directory.Exists(directoryPath))
        {
            directory = new DirectoryInfo(directoryPath);
        }
        else
        {
            try
            {
                directory = new FileInfo(directoryPath).Directory;
            }
            catch
            {
                return new string[0];
            }
        }

        var paths = new List<string>();
        try
        {
            var directories = directory.GetDirectories();

            foreach (var dir in directories)
            {
                paths.Add(includePaths ? dir.FullName : dir.Name);
            }
        }
        catch
        {
            // Any listing error gives an empty array instead of an exception.
            paths = new List<string>();
        }

        return paths.ToArray();
    }

    /// <summary>
    /// Gets the files from a directory.
    /// </summary>
    /// <param name="directoryPath">The root directory containing the files.</param>
    /// <param name="extension">The extension of the files to be found.</param>
    /// <returns>
    /// All paths to files within <paramref name="directoryPath"/> with a provided <paramref name="extension"/>.
    /// </returns>
    private static string[] GetFiles(string directoryPath, bool includePaths = true, string extension = ".*")
    {
        DirectoryInfo directory;
        if (Directory.Exists(directoryPath))
        {
            directory = new DirectoryInfo(directoryPath);
        }
        else
        {
            try
            {
                directory = new FileInfo(directoryPath).Directory;
            }
            catch
            {
                return new string[0];
            }
        }

        var paths = new List<string>();
        try
        {
            // The pattern is * followed by the extension; with the default .* this matches every
            // file.
            var files = directory.GetFiles("*" + extension);
            foreach (var file in files)
            {
                paths.Add(includePaths ? file.FullName : file.Name);
            }
        }
        catch
        {
            // A listing error discards any partial results and returns an empty array.
            paths = new List<string>();
        }

        return paths.ToArray();
    }


}
/// <summary>
/// Values are set explicitly, so Bloom is 1 and Flare is 2 whatever the declaration order.
/// </summary>
public enum LensFlareTypes
{
    BloomAndFlare = 0,
    Flare = 2,
    Bloom = 1
}
