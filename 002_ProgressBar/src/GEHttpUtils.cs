using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络工具: requests on NetConstString.URL_ROOT, and the image cache under persistentDataPath.
/// </summary>
public class GEHttpUtils
{
    private static GEHttpUtils _instance;

    public static GEHttpUtils getInstance()
    {
        if (_instance == null)
        {
            _instance = new GEHttpUtils();
        }
        return _instance;
    }

    /// <summary>
    /// Sends URL_ROOT + path with the content's public fields as query parameters, e.g.
    /// content/getplayinfo?id=5; the callback gets a null response when the request failed.
    /// </summary>
    public void UrlPost(string path, object content, Action<HTTPRequest, HTTPResponse> callback, HTTPMethods method)
    {
        StringBuilder url = new StringBuilder(NetConstString.URL_ROOT + path);
        char separator = '?';
        foreach (FieldInfo field in content.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(content);
            if (value != null)
            {
                url.Append(separator).Append(field.Name).Append('=').Append(Uri.EscapeDataString(value.ToString()));
                separator = '&';
            }
        }
        HTTPRequest request = new HTTPRequest(new Uri(url.ToString()), method, (req, resp) => callback(req, resp));
        request.Send();
    }

    #region 图片缓存

    private string GetCachePath(string url)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(url));
        return Application.persistentDataPath + "/ImageCache/" + BitConverter.ToString(hash).Replace("-", string.Empty) + Path.GetExtension(url);
    }

    public bool CheckIsHaveCache(string url)
    {
        return File.Exists(GetCachePath(url));
    }

    /// <summary>
    /// Puts the cached image of url on the target's RawImage.
    /// </summary>
    public IEnumerator LoadLocalImage(string url, GameObject target)
    {
        SetImage(target, File.ReadAllBytes(GetCachePath(url)), url);
        yield break;
    }

    /// <summary>
    /// Downloads url, caches it and puts it on the target's RawImage; a failed download leaves the
    /// target as it was.
    /// </summary>
    public IEnumerator DownloadImage(string url, GameObject target)
    {
        WWW request = new WWW(url);
        yield return request;
        if (!string.IsNullOrEmpty(request.error) || request.size == 0)
        {
            Debug.LogError("DownloadImage error:" + url + " " + request.error);
            yield break;
        }
        string path = GetCachePath(url);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, request.bytes);
        SetImage(target, request.bytes, url);
        request.Dispose();
    }

    private void SetImage(GameObject target, byte[] bytes, string url)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        texture.name = Path.GetFileNameWithoutExtension(url);
        target.GetComponent<RawImage>().texture = texture;
    }

    #endregion
}
