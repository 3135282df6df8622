/*
 * Carries a command, a chosen folder path and a parameter dictionary. It renders the parameters
 * either as a URL query or as JSON, rewriting the command into a query string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace _evvaRen.Models
{
    public class ServiceData
    {
        public string command { get; set; }
        /// <summary>
        /// 用户选择文件夹
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 隐式行为参数
        /// </summary>
        public Dictionary<string,object> Params = new Dictionary<string,object>();

        public string GetUrlParams()
        {
            // Only the JSON is URL-encoded, not command: command "x" with Params {a:1} gives
            // "command=x&params=%7b%22a%22%3a1%7d".
            string urlparams = "command=" + command + "&params=";
            string jsonstr = JsonConvert.SerializeObject(Params);
            urlparams += HttpUtility.UrlEncode(jsonstr);

            return urlparams;
        }

        public string GetBusinessParams()
        {
            string jsonstr = JsonConvert.SerializeObject(Params);
            // Rewrites command itself, so "run" with {a:1, b:"x"} becomes "run?a=1&b=x". With no
            // parameters, the trailing "?" is removed and command is left as it was. The return
            // value is only the JSON of Params.
            command += "?";
            foreach (KeyValuePair<string, object> pair in Params)
            {
                command += (pair.Key + "=" + pair.Value + "&");
            }
            command = command.Remove(command.Length - 1);
            return jsonstr;
        }
    }
}
