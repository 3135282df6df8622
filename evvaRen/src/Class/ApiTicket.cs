/*
 * Login ticket that LoginForm fills from the login reply's AuthCode and DeptId.
 */
namespace _evvaRen.Class
{
    /// <summary>
    /// 登录票据：AuthCode解密后第8项是用户类型；DeptId是额度接口用的客户ID
    /// </summary>
    public class ApiTicket
    {
        public string AuthCode { get; set; }

        public string DeptId { get; set; }
    }
}
