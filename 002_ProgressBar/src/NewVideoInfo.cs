/*
 * Posts forms to a second video service and checks the reply's errno/errmsg envelope before
 * passing the raw JSON text to a callback. RequestProcess is the shared coroutine. A transport
 * error, an empty body or a nonzero errno each end in callback(message, null). Only errno 0 gives
 * callback(null, text). MakeToken returns a Base64 HMAC-SHA1 of its arguments joined by newlines.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class NewVideoInfo : MonoBehaviour {
    private interface IMECallback {
        void OnEnable();
        void OnDisable();
    }
    public const string cVideoList = "http://www.videoservice.example/api/gameapi/movieonline";
    public const string cVideoInfo = "http://www.videoservice.example/api/gameapi/movieonlinecontent";

    public void OnGetTuiJian()
    {
        WWWForm form = new WWWForm();
        // Sends num 50 and page 0, with 0 for the classify, doublescreen and type fields.
        form.AddField("num", 50);
        form.AddField("page", 0);
        form.AddField("classify", 0);
        form.AddField("doublescreen", 0);
        form.AddField("type", 0);

        StartCoroutine(RequestProcess(cVideoList, form, (err, data) =>
        {
            if (!string.IsNullOrEmpty(err))
            {
                Debug.LogError(err);
                return;
            }
            try
            {
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }));
    }

    /// <summary>
    /// Static, so any MonoBehaviour can start it. Each exit path below calls the callback exactly
    /// once and then disposes the request.
    /// </summary>
    public static IEnumerator RequestProcess(string url, WWWForm form, Action<string, string> callback)
    {
        WWW request = new WWW(url, form);
        yield return request;
        if (!string.IsNullOrEmpty(request.error))
        {
            callback(request.error, null);
            request.Dispose();
            yield break;
        }
        if (string.IsNullOrEmpty(request.text))
        {
            callback("请求失败", null);
            request.Dispose();
            yield break;
        }

        // The reply is parsed untyped so that only errno is inspected. A missing errno key or a
        // non-numeric value throws out of the coroutine, and then the callback is not called.
        JsonData jWrap = JsonMapper.ToObject(request.text);
        int errno = int.Parse(jWrap["errno"].ToString());
        if (errno != 0)
        {
            callback(jWrap["errmsg"].ToString(), null);
            request.Dispose();
            yield break;
        }

        callback(null, request.text);
        request.Dispose();
    }

    public string MakeToken(string secret, params string[] args)
    {
        // For example, ("a", "b") signs the UTF-8 bytes of "a\nb". No arguments sign an empty
        // message.
        string raw = string.Join("\n", args);
        byte[] raw_bytes = System.Text.Encoding.UTF8.GetBytes(raw);
        // The secret is the key of an HMAC-SHA1, the default HMAC.
        HMAC h = new HMACSHA1(Encoding.UTF8.GetBytes(secret));
        byte[] hash = h.ComputeHash(raw_bytes);
        // A SHA-1 digest is 20 bytes, so this is a 28-character string ending in "=".
        string b64 = Convert.ToBase64String(hash);
        b64.Replace('-', '+');
        b64.Replace('_', '/');

        return b64;
    }

    void OnGetInfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", 772);

        StartCoroutine(RequestProcess(cVideoInfo, form, (err, data) =>
        {

        }));
    }
}
