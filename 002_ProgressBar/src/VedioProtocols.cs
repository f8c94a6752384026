
/// <summary>
/// Plain data holders with public get/set properties and no other logic. VedioCategoryWrap,
/// VideoProgramWrap and VooleInfoWrap each pair an int code and msg text with a result. Their
/// results are, in turn, a VideoCategory array, a VideoProgram page (count, pageSize, pageStart and
/// a ProgramInfo list), and a VooleInfo of id and partner strings. ProgramInfo can be built empty
/// and filled property by property, or built with its name, categoryCode and programId.
/// </summary>
public class VedioCategoryWrap
{
    public int code
    {
        get;
        set;
    }

    public string msg
    {
        get;
        set;
    }

    public VideoCategory[] result
    {
        get;
        set;
    }
}

public class VideoCategory
{
    public string code
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }
}

public class VideoProgramWrap {
    public int code
    {
        get;
        set;
    }

    public string msg
    {
        get;
        set;
    }

    public VideoProgram result
    {
        get;
        set;
    }
}

public class VideoProgram {
    public int count {
        get;
        set;
    }

    public int pageSize
    {
        get;
        set;
    }

    public int pageStart
    {
        get;
        set;
    }

    public ProgramInfo[] list
    {
        get;
        set;
    }
}

public class ProgramInfo {

    public ProgramInfo(string name, string categoryCode,int programId) {
        this.name = name;
        this.categoryCode = categoryCode;
        this.programId = programId;
    }

    public ProgramInfo() { }

    public string name
    {
        get;
        set;
    }

    public int format
    {
        get;
        set;
    }

    public int weight
    {
        get;
        set;
    }

    public string logo
    {
        get;
        set;
    }

    public string categoryCode
    {
        get;
        set;
    }

    public int type
    {
        get;
        set;
    }

    public int programId
    {
        get;
        set;
    }

    /// <summary>
    /// True only once logo holds a non-null, non-empty string; it is computed from logo each time
    /// and has no stored value.
    /// </summary>
    public bool IsDone {
        get {
            return !string.IsNullOrEmpty(logo);
        }
    }
}


public class VooleInfoWrap
{
    public int code
    {
        get;
        set;
    }
    public string msg
    {
        get;
        set;
    }

    public VooleInfo result
    {
        get;
        set;
    }

}

public class VooleInfo {
    public string mid
    {
        get;
        set;
    }

    public string fid
    {
        get;
        set;
    }

    public string mtype
    {
        get;
        set;
    }

    public string sid
    {
        get;
        set;
    }

    public string partnerCode
    {
        get;
        set;
    }

}
