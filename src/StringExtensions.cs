using UnityEngine;

public static class StringExtensions {

  /// <summary>
  /// 用于解析xml数据时，还原标签
  /// </summary>
  /// <param name='s'>
  /// S.
  /// </param>
  public static string UnescapeXML(this string s)
  {
    if (string.IsNullOrEmpty(s)) return s;

    string returnString = s;
    returnString = returnString.Replace("&apos;", "'");
    returnString = returnString.Replace("&quot;", "\"");
    returnString = returnString.Replace("&gt;", ">");
    returnString = returnString.Replace("&lt;", "<");
    // "&amp;" is replaced last so that "&amp;lt;" becomes "&lt;" and not "<".
    returnString = returnString.Replace("&amp;", "&");
    return returnString;
  }
}
