/*
 * Sends a signed request to a user-center service and returns the raw reply text. The public
 * doPost builds a JSON envelope containing the request id, service name, game id, MD5 signature
 * and data. The private doPost then sends it synchronously with HttpWebRequest. Every failure path
 * returns the literal string "false", so callers cannot tell it apart from a reply body that is
 * exactly "false".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

namespace UC
{
    public class AccessProxy
    {
        /// <summary>
        /// 请求用户中心
        /// </summary>
        /// <param name="service">请求的服务</param>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public string doPost(string service, SortedDictionary<string, string> data)
        {
            Dictionary<string, object> request = new Dictionary<string, object>();
            // The current local time in ticks serves as the request id, so two requests made
            // within the same tick share an id.
            request.Add("id", DateTime.Now.Ticks);
            request.Add("service", service);
            Dictionary<string, object> game = new Dictionary<string, object>();
            game.Add("gameId", UCConfig.gameid);
            request.Add("game", game);
            string sign_str = string.Empty;//接口参数字符串
            // The signed text joins key=value pairs in the SortedDictionary's key order with no
            // separator, then appends the API key. Example: {b:"2", a:"1"} gives "a=1b=2" followed
            // by the key. With null data only the API key is hashed.
            if (data != null)
            {
                System.Collections.IDictionaryEnumerator it = data.GetEnumerator();
                while (it.MoveNext())
                    sign_str = sign_str + it.Entry.Key + "=" + it.Entry.Value;
            }
            string s = sign_str + UCConfig.apikey;
            string js = CUtil.Md5(s);//对接口参数算MD5值
            request.Add("sign", js);
            request.Add("encrypt", "md5");
            // The same dictionary that was signed is embedded as data, so the server sees the
            // entries that were hashed. Null data is serialized as null.
            request.Add("data", data);

            string str = LitJson.JsonMapper.ToJson(request);

            string serverHost = UCConfig.getServerHost();
            string servcieUrl = UCConfig.getServiceUrl();
            string requestStr = doPost(serverHost, servcieUrl, str);
            return requestStr;
        }

        /// <summary>
        /// 发起请求
        /// </summary>
        /// <param name="serverHost">服务地址</param>
        /// <param name="servcieUrl">服务Url</param>
        /// <param name="body">请求体</param>
        /// <returns></returns>
        private String doPost(String serverHost, String servcieUrl, String body)
        {
            String url = String.Format("{0}/{1}", serverHost, servcieUrl);
            if (String.IsNullOrEmpty(url))
            {
                IcLog.Log("url为空");
                return "false";
            }
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] Request = null;
            HttpWebRequest request = null;
            try
            {
                request = (HttpWebRequest)HttpWebRequest.Create(url);
            }
            catch (Exception e)
            {
                IcLog.Log(String.Format("无效url:{0}", e.Message));
                return "false";
            }

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The configured timeout is in seconds and is converted to the milliseconds that
            // HttpWebRequest expects. For example, 5 becomes 5000.
            request.Timeout = 1000 * UCConfig.getResponseTimeOut();
            if (body == null)
            {
                request.ContentLength = 0;
            }
            else
            {
                Request = encoding.GetBytes(body);
                request.ContentLength = Request.Length;
            }
            HttpWebResponse rsp = null;
            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(Request, 0, Request.Length);
                newStream.Close();
                // The body is written and the stream closed before GetResponse. Any exception in
                // writing or reading the response returns "false".
                rsp = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                IcLog.Log(String.Format("请求失败:{0}", e.Message));
                return "false";
            }
            // HttpWebRequest throws on most error statuses, which the catch above already turns
            // into "false". A non-200 success status also returns "false".
            if (rsp.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = rsp.GetResponseStream();
                StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("UTF-8"));
                String tmp = sr.ReadToEnd();
                sr.Close();
                responseStream.Close();

                return tmp;
            }
            return "false";
        }
    }

}
