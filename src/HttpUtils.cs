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
    /// Waits for the answer, hands its status and body (decoded with encoding, UTF-8 when null) to
    /// onComplete when there is one, and returns the body; a request that got no answer gives 503
    /// and an empty body.
    /// </summary>
    public static string RequestGet(string url, RequestCallback onComplete, Encoding encoding)
    {
        WWW www = WaitFor(new WWW(url));
        string body = (!www.isDone || www.error != null) ? string.Empty : (encoding ?? Encoding.UTF8).GetString(www.bytes);
        if (onComplete != null)
            onComplete(www.isDone ? StatusOf(www) : HttpStatusCode.ServiceUnavailable, body);
        return body;
    }

    /// <summary>
    /// Blocks until the request is done or TIMEOUT_MS passed.
    /// </summary>
    private static WWW WaitFor(WWW www)
    {
        int waited = 0;
        while (!www.isDone && waited < TIMEOUT_MS)
        {
            Thread.Sleep(10);
            waited += 10;
        }
        return www;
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
