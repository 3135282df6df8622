/*
 * Service reply with a status code, JSON text, and separate info and error messages.
 */
namespace _evvaRen.Models
{
    /// <summary>
    /// 服务返回：Status 200成功，304提示，500错误；JSON是JSON文本
    /// </summary>
    public class ServiceResult
    {
        public int Status { get; set; }

        public string JSON { get; set; }

        public string InfoMessage { get; set; }

        public string ErrorMessage { get; set; }
    }
}
