/*
 * Holds OA login credentials, filled either by the two-argument constructor or by setting
 * properties after the parameterless one.
 */
namespace CYVIVO.Common.CYVIVOObject
{
    /// <summary>
    /// OA中间件登录请求（序列化为JSON发送）
    /// </summary>
    public class OaLoginModel
    {
        public OaLoginModel() { }

        public OaLoginModel(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
    }
}
