/*
 * Wraps a POST-based web API with retrying calls that unwrap a common response envelope. Each
 * Template overload posts data to "className/methoName" at the given address through
 * NetRequest.PostApi, parses the reply as a dictionary and branches on its Status field. A "200"
 * status yields the payload in the JSON field. A "304" or "500" status records InfoMessage or
 * ErrorMessage and tries again, and any other status ends the call at once. Config.ApiFailTime
 * sets the number of attempts, and waitingTime sets the pause between them.
 */
using System;
using System.Collections.Generic;
using NetRequestApi;
using Newtonsoft.Json;
using _evvaRen;

namespace _evvaRen
{
   public class ApiHelper
    {
       // 工具版本
       public static string GetToolVersion()
       {
           Dictionary<string, object> data = new Dictionary<string, object>();
           data.Add("authCode", Config.StaticAuthCode);
           data.Add("systemName", "PMC");
           data.Add("settingKey", "SVJToolVersion");

           return Template("SystemSetting", "GetSystemSettingValue", Config.Web3DWebSite, data);
       }

       /// <summary>
       /// Returns the setting text from the string Template overload. An unknown status gives an
       /// empty string, while repeated 304 or 500 replies, or errors, end in an exception.
       /// </summary>
       public static string GetSystemSettingValue(string authCode, string systemName, string settingKey)
       {
           Dictionary<string, object> data = new Dictionary<string, object>();
           data.Add("authCode", authCode);
           data.Add("systemName", systemName);
           data.Add("settingKey", settingKey);

           return Template("SystemSetting", "GetSystemSettingValue", Config.Web3DWebSite, data);
       }

        /// <summary>
        /// The pause in milliseconds between attempts, shared by all four Template overloads.
        /// </summary>
        private static int waitingTime = 5000;
        public static T Template<T>(string className, string methoName, string address, Dictionary<string, object> data)
        {
            string status = string.Empty, error = string.Empty;

            // With an ApiFailTime of 3, attempts run for i = 0, 1 and 2. With zero or less, no
            // request is sent and the method throws with an empty error text.
            for (int i = 0; i < Config.ApiFailTime; i++)
            {
                try
                {
                    Dictionary<string, object> dicList = new Dictionary<string, object>();
                    string result = NetRequest.PostApi(className + "/" + methoName, data, address);
                    // The reply must be a JSON object with a Status key. Unparseable text or a
                    // missing key throws and is handled by the catch like a network error.
                    dicList = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                    status = Convert.ToString(dicList["Status"]).Trim();
                    // Only 304 and 500 lead to another attempt. Any other non-200 status returns
                    // default(T) at once, without retrying or throwing.
                    if (status == "200")
                    {
                        string jsonData = Convert.ToString(dicList["JSON"]).Trim();
                        T returnVal = (T)Activator.CreateInstance(typeof(T));
                        // An empty JSON field gives a fresh T from its parameterless constructor.
                        // The literal text "null" gives default(T), which is null for reference
                        // types. Anything else is deserialized as T.
                        if (string.IsNullOrEmpty(jsonData))
                        {
                            returnVal = (T)Activator.CreateInstance(typeof(T));
                        }
                        else if (jsonData == "null")
                        {
                            returnVal = default(T);
                        }
                        else
                        {
                            returnVal = JsonConvert.DeserializeObject<T>(jsonData);
                        }
                        return returnVal;
                    }
                    else if (status == "304")
                        error = Convert.ToString(dicList["InfoMessage"]).Trim();
                    else if (status == "500")
                        error = Convert.ToString(dicList["ErrorMessage"]).Trim();
                    else
                        return default(T);
                }
                catch (Exception e)
                {
                    // Exceptions on earlier attempts are swallowed and the loop retries after the
                    // pause. Only the last attempt's exception message is raised, prefixed with
                    // the class and method names.
                    if (i >= Config.ApiFailTime - 1)
                        throw new Exception("调用" + className + "." + methoName + "出错：" + e.Message);
                }
                //失败重新访问时停留5秒
                System.Threading.Thread.Sleep(waitingTime);
            }

            // This is reached only when every attempt got a 304 or 500 status, so the message
            // carries the last such reply's text.
            throw new Exception("调用" + className + "." + methoName + "出错：" + error);
        }

        /// <summary>
        /// In this paged variant, the JSON field must itself be an object with ReturnList and
        /// TotalResults keys. The total goes to records and the list is deserialized as T.
        /// </summary>
        public static T Template<T>(string className, string methoName, string address, Dictionary<string, object> data, ref int records)
        {
            string status = string.Empty, error = string.Empty;

            for (int i = 0; i < Config.ApiFailTime; i++)
            {
                try
                {
                    Dictionary<string, object> dicList = new Dictionary<string, object>();
                    string result = NetRequest.PostApi(className + "/" + methoName, data, address);
                    dicList = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                    status = Convert.ToString(dicList["Status"]).Trim();
                    if (status == "200")
                    {
                        string jsonData = Convert.ToString(dicList["JSON"]).Trim();

                        #region 解析方法2

                        Dictionary<string, object> json = new Dictionary<string, object>();

                        // An empty JSON field, or one missing either key, throws here and counts
                        // as a failed attempt.
                        json = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                        string str1 = Convert.ToString(json["ReturnList"]).Trim();
                        // records is written before T is built, so it can hold the new total even
                        // if the ReturnList deserialization below fails.
                        records = Convert.ToInt32(json["TotalResults"]);

                        T returnVal = (T)Activator.CreateInstance(typeof(T));
                        // A null ReturnList converts to an empty string and gives a fresh T. There
                        // is no special case for the text "null" here.
                        if (string.IsNullOrEmpty(str1))
                        {
                            returnVal = (T)Activator.CreateInstance(typeof(T));
                        }
                        else
                        {
                            returnVal = JsonConvert.DeserializeObject<T>(str1);
                        }
                        return returnVal;

                        #endregion
                    }
                    else if (status == "304")
                        error = Convert.ToString(dicList["InfoMessage"]).Trim();
                    else if (status == "500")
                        error = Convert.ToString(dicList["ErrorMessage"]).Trim();
                    else
                        return default(T);
                }
                catch (Exception e)
                {
                    if (i >= Config.ApiFailTime - 1)
                        throw new Exception("调用" + className + "." + methoName + "出错：" + e.Message);
                }
                //失败重新访问时停留5秒
                System.Threading.Thread.Sleep(waitingTime);
            }

            throw new Exception("调用" + className + "." + methoName + "出错：" + error);
        }

        public static string Template(string className, string methoName, string address, Dictionary<string, object> data)
        {
            string status = string.Empty, error = string.Empty;

            for (int i = 0; i < Config.ApiFailTime; i++)
            {
                try
                {
                    Dictionary<string, object> dicList = new Dictionary<string, object>();
                    string result = NetRequest.PostApi(className + "/" + methoName, data, address);
                    dicList = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                    status = Convert.ToString(dicList["Status"]).Trim();
                    if (status == "200")
                    {
                        string jsonData = Convert.ToString(dicList["JSON"]).Trim();
                        // Trimming strips surrounding double quotes, so a payload of "\"1.0\""
                        // comes back as 1.0.
                        return jsonData.Trim('"');
                    }
                    else if (status == "304")
                        error = Convert.ToString(dicList["InfoMessage"]).Trim();
                    else if (status == "500")
                        error = Convert.ToString(dicList["ErrorMessage"]).Trim();
                    else
                        return "";
                }
                catch (Exception e)
                {
                    if (i >= Config.ApiFailTime - 1)
                        throw new Exception("调用" + className + "." + methoName + "出错：" + e.Message);
                }
                //失败重新访问时停留5秒
                System.Threading.Thread.Sleep(waitingTime);
            }

            throw new Exception("调用" + className + "." + methoName + "出错：" + error);
        }

        public static string Template(string className, string methoName, string address, Dictionary<string, object> data,ref string jsonData)
        {
            string status = string.Empty, error = string.Empty;

            for (int i = 0; i < Config.ApiFailTime; i++)
            {
                try
                {
                    Dictionary<string, object> dicList = new Dictionary<string, object>();
                    // The caller's jsonData is passed by reference to PostApi, so any value
                    // PostApi assigns to it reaches the caller alongside the returned text.
                    string result = NetRequest.PostApi(className + "/" + methoName, data, address, ref jsonData);
                    dicList = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                    status = Convert.ToString(dicList["Status"]).Trim();
                    if (status == "200")
                    {
                        string json = Convert.ToString(dicList["JSON"]).Trim();
                        return json.Trim('"');
                    }
                    else if (status == "304")
                        error = Convert.ToString(dicList["InfoMessage"]).Trim();
                    else if (status == "500")
                        error = Convert.ToString(dicList["ErrorMessage"]).Trim();
                    else
                        return "";
                }
                catch (Exception e)
                {
                    if (i >= Config.ApiFailTime - 1)
                        throw new Exception("调用" + className + "." + methoName + "出错：" + e.Message);
                }
                //失败重新访问时停留5秒
                System.Threading.Thread.Sleep(waitingTime);
            }

            throw new Exception("调用" + className + "." + methoName + "出错：" + error);
        }
    }
}
