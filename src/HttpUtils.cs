using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// HTTP GET requests through the engine's web request, answered with the status and the body.
/// </summary>
public static class HttpUtils
{
    public delegate void RequestCallback(HttpStatusCode code, string result);

    private const int TIMEOUT_MS = 10000;

    /// <summary>
    /// Sends the request in the background and calls onComplete with the answer when it arrives.
    /// </summary>
    public static void RequestGet(string url, RequestCallback onComplete)
    {
        CGameWorld.GetCoroutineManager().StartCoroutine(GetRoutine(url, onComplete));
    }

    /// <summary>
    /// Waits for the answer and returns its body, or an empty string when none came.
    /// </summary>
    public static string RequestGet(string url, Hashtable headers, Encoding encoding)
    {
        WWW www = new WWW(url, null, headers);
        int waited = 0;
        while (!www.isDone && waited < TIMEOUT_MS)
        {
            Thread.Sleep(10);
            waited += 10;
        }
        if (!www.isDone || www.error != null)
            return string.Empty;
        return (encoding ?? Encoding.UTF8).GetString(www.bytes);
    }

    /// <summary>
    /// True when the text starts like a web address.
    /// </summary>
    public static bool CheckURLHead(string url)
    {
        if (string.IsNullOrEmpty(url))
            return false;
        return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
    }

    private static IEnumerator GetRoutine(string url, RequestCallback onComplete)
    {
        WWW www = new WWW(url);
        yield return www;
        if (onComplete != null)
            onComplete(StatusOf(www), www.text);
    }

    /// <summary>
    /// The status from the answer's status line ("HTTP/1.1 404 Not Found"); a request that got no
    /// answer counts as 503.
    /// </summary>
    private static HttpStatusCode StatusOf(WWW www)
    {
        string status;
        if (www.responseHeaders != null && www.responseHeaders.TryGetValue("STATUS", out status))
        {
            string[] parts = status.Split(' ');
            int code;
            if (parts.Length > 1 && int.TryParse(parts[1], out code))
                return (HttpStatusCode)code;
        }
        return HttpStatusCode.ServiceUnavailable;
    }
}
