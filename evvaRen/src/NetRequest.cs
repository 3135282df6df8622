/*
 * Posts a command and its parameters as a form-urlencoded body through WebClient and returns the
 * raw response text. The ref overload also writes that text to jsonData.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using _evvaRen.Models;

namespace NetRequestApi
{
    public static class NetRequest
    {
        public static string PostApi(string command, Dictionary<string, object> data, string address)
        {
            string jsonData = null;
            return PostApi(command, data, address, ref jsonData);
        }

        /// <summary>
        /// jsonData得到服务返回的原文
        /// </summary>
        public static string PostApi(string command, Dictionary<string, object> data, string address, ref string jsonData)
        {
            ServiceData sd = new ServiceData { command = command, Params = data };
            jsonData = Post(address, sd.GetUrlParams(), "application/x-www-form-urlencoded");
            return jsonData;
        }

        public static string Post(string address, string body, string contentType)
        {
            // A new WebClient is created per call and disposed afterwards. UploadString sends a
            // POST and throws WebException on an HTTP or network failure instead of returning.
            using (WebClient wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                wc.Headers[HttpRequestHeader.ContentType] = contentType;
                return wc.UploadString(address, body);
            }
        }
    }
}
