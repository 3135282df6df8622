/*
 * Generic reply envelope with a success flag, a typed result, an error message holder and an
 * unauthorized flag, in lowercase to match the JSON keys.
 */
namespace _evvaRen.Models
{
    /// <summary>
    /// 业务接口的返回：{"success":..,"result":..,"error":{"message":..},"unAuthorizedRequest":..}
    /// </summary>
    public class BusinessResult<T>
    {
        public bool success { get; set; }

        public T result { get; set; }

        public BusinessError error { get; set; }

        public bool unAuthorizedRequest { get; set; }
    }

    public class BusinessError
    {
        public string message { get; set; }
    }
}
