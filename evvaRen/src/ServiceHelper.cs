/*
 * Wraps HTTP POST calls to the service and turns the JSON replies into result objects. DoService
 * sends form-encoded parameters and reads a ServiceResult. BusinessService sends a JSON body to
 * url joined with command and reads a BusinessResult<T>. Both catch any exception, pass its
 * message to the optional log, and return a fallback result instead of throwing.
 */
using System;
using Newtonsoft.Json;
using NetRequestApi;
using _evvaRen.Models;

namespace _evvaRen
{
    /// <summary>
    /// 调用服务：POST command=类/方法&amp;params=JSON，返回{Status,JSON,InfoMessage,ErrorMessage}
    /// </summary>
    public static class ServiceHelper
    {
        public static ServiceResult DoService(string url, ServiceData data)
        {
            // With a null log, a failure shows up only in Status 500 and ErrorMessage.
            return DoService(url, data, null);
        }

        /// <summary>
        /// 连接失败时返回Status 500，并把原因交给log显示
        /// </summary>
        public static ServiceResult DoService(string url, ServiceData data, Action<string> log)
        {
            try
            {
                string reply = NetRequest.Post(url, data.GetUrlParams(), "application/x-www-form-urlencoded");
                return JsonConvert.DeserializeObject<ServiceResult>(reply);
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that cannot be deserialized, is reported as a
                // connection failure.
                string msg = "服务器连接失败：" + ex.Message;
                if (log != null)
                    log(msg);
                return new ServiceResult { Status = 500, ErrorMessage = msg };
            }
        }

        /// <summary>
        /// 调用业务接口：POST url+command?参数，正文为参数的JSON；接口报错或连接失败时把原因交给log
        /// </summary>
        public static BusinessResult<T> BusinessService<T>(string url, ServiceData data, Action<string> log)
        {
            try
            {
                string body = data.GetBusinessParams();
                string reply = NetRequest.Post(url.TrimEnd('/') + "/" + data.command.TrimStart('/'), body, "application/json");
                BusinessResult<T> result = JsonConvert.DeserializeObject<BusinessResult<T>>(reply);
                // Logs only when the service reports failure with an error object.
                if (!result.success && result.error != null && log != null)
                    log(result.error.message);
                return result;
            }
            catch (Exception ex)
            {
                if (log != null)
                    log("服务器连接失败：" + ex.Message);
                // The caller gets an empty result rather than an exception, so it must check the
                // result.
                return new BusinessResult<T>();
            }
        }
    }
}
