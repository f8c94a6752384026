/*
 * Fetches video categories, paged program lists and play info from the service at
 * IntentAddress.Address with Unity WWW coroutines, parses each JSON reply with LitJson, and keeps
 * the results in static fields shared by every instance. The calls have a required order.
 * Categories must load first, because GetProgram reads the first category code. Programs must load
 * next, because GetPlayURL reads the first program stored under key 1. Parse errors are logged
 * rather than thrown, and each request is disposed in a finally block once the coroutine ends.
 * HttpRequest is a generic variant that passes the parsed value or the error message to a callback
 * instead of storing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class HttpCamera : MonoBehaviour
{
    public const string CategoryPath = "/API/V1/Category/List";
    public void GetCategory( )
    {
        StartCoroutine( GetCategoryProcess( ) );
    }

    public static VideoCategory[] sVideoCategory = new VideoCategory[0];

    public static Dictionary<int , List<ProgramInfo>> sVideoInfo = new Dictionary<int , List<ProgramInfo>>( );
    public static VooleInfo mVooleInfo;
    public static Dictionary<int , int> mProgramMaxNum = new Dictionary<int , int>( );

    public const string ProgramPath = "/API/V1/Category/ProgramList?";
    public void GetProgram( )
    {
        // Needs a finished GetCategoryProcess with at least one category. It requests page start 0
        // with 18 entries for the first category.
        StartCoroutine( GetProgramProcess( sVideoCategory[0].code , 0 , 18 ) );
    }

    public const string ProgramPath2 = "/API/V1/Category/ProgramList";

    public const string PlayPath = "/API/V1/Category/PlayInfo?";
    public void GetPlayURL( )
    {
        // Needs GetProgramProcess to have stored a non-empty list under key 1. The first program's
        // id is used.
        StartCoroutine( GetPlayURLProcess( sVideoInfo[1][0].programId ) );
    }

    public IEnumerator GetCategoryProcess( )
    {
        // Only an empty array starts a request, so once categories have loaded, later calls end at
        // once.
        if ( sVideoCategory.Length != 0 ) yield break;
        WWW request = new WWW( IntentAddress.Address + CategoryPath );
        yield return request;
        try
        {
            Debug.Log( " Category str =" + request.text );
            VedioCategoryWrap categoryWrap = JsonMapper.ToObject<VedioCategoryWrap>( request.text );
            sVideoCategory = categoryWrap.result;
            yield break;
        }
        catch ( Exception err )
        {
            Debug.LogError( "GC 异常:" + err.Message );
            yield break;
        }
        finally
        {
            request.Dispose( );
        }


    }

    /// <summary>
    /// The callback gets (null, parsed value) on success, or (exception message, default(T)) when
    /// parsing throws. It runs from the finally block after the request is disposed.
    /// </summary>
    public static IEnumerator HttpRequest<T>(string url, Action<string, T> callback)
    {
        WWW request = new WWW(url);
        yield return request;
        T value = default(T);
        string error = null;
        try
        {
            value = JsonMapper.ToObject<T>(request.text);
            
        }
        catch (Exception ex)
        {
            error = ex.Message;
        }
        finally
        {
            request.Dispose();
            callback( error, value );
        }
    }

    public IEnumerator GetProgramProcess( string code , int pagestart , int pagesize )
    {
        string path = IntentAddress.Address + "/API/V1/Category/ProgramList?categoryCode=" + code + "&pageStart=" + pagestart + "&pageSize=" + pagesize;
        Debug.Log( path );
        WWW request = new WWW( path );
        yield return request;
        try
        {
            Debug.Log( "GetProgram str =" + request.text );
            VideoProgramWrap jo = JsonMapper.ToObject<VideoProgramWrap>( request.text );
            // The category code becomes the dictionary key, so it must be numeric. A non-numeric
            // code makes int.Parse throw, and that is logged below.
            int codeindex = int.Parse( code );
            List<ProgramInfo> list;
            // Only the first page for a code creates the list and records the total count. Later
            // pages append. For example, two calls for code 3 returning 18 items each leave 36
            // entries under key 3, and the count from the first reply.
            if ( false == sVideoInfo.TryGetValue( codeindex , out list ) )
            {
                list = new List<ProgramInfo>( );
                sVideoInfo[codeindex] = list;
                mProgramMaxNum[codeindex] = jo.result.count;
            }
            list.AddRange( jo.result.list );
            Debug.Log( "每页总条数" + jo.result.count );
            yield break;
        }
        catch ( Exception err )
        {
            Debug.LogError( "GP 异常:" + err.Message );
            yield break;
        }
        finally
        {
            request.Dispose( );
        }


    }
    public IEnumerator GetPlayURLProcess( int programid )
    {
        string path = IntentAddress.Address + "/API/V1/Category/PlayInfo?programId=" + programid;
        Debug.Log( path );
        WWW request = new WWW( path );
        yield return request;
        try
        {
            Debug.Log( "GetPlayURL" + request.text );
            VooleInfoWrap jo = JsonMapper.ToObject<VooleInfoWrap>( request.text );
            // Each reply overwrites the shared play info, so the last request to finish wins.
            mVooleInfo = jo.result;
            yield break;
        }
        catch ( Exception err )
        {
            Debug.LogError( "GPURL 异常:" + err.Message );
            yield break;
        }
        finally
        {
            request.Dispose( );
        }


    }


}
