/*
 * Shared static state for the signed-in user; all three values start as empty strings.
 */
namespace _evvaRen
{
    /// <summary>
    /// 当前登录用户；AuthCode为空表示未登录或离线
    /// </summary>
    public static class UserAuth
    {
        public static string UserId { get; set; } = "";

        public static string UserName { get; set; } = "";

        public static string AuthCode { get; set; } = "";
    }
}
