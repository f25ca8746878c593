using CYVIVO.Security;

namespace CYVIVO.Core.Common.Utils.Security
{
    /// <summary>
    /// 字符串加密扩展
    /// </summary>
    public static class SecurityExtension
    {
        /// <summary>
        /// 文本的 MD5 摘要（与用户密码的存储格式相同）
        /// </summary>
        public static string MD5(this string text)
        {
            return CryptographyHelper.MD5(text);
        }
    }
}
