using System;

namespace CYVIVO.Rbac.Users
{
    /// <summary>
    /// 用户电子签名的安全状态
    /// </summary>
    [Serializable]
    public class SignUserSecurity
    {
        /// <summary>
        /// 是否启用电子签名
        /// </summary>
        public bool EnableSignature { get; set; }

        /// <summary>
        /// 是否首次签名（未设置签名密码）
        /// </summary>
        public bool IsFirstLogin { get; set; }

        /// <summary>
        /// 签名密码是否已过期
        /// </summary>
        public bool IsSignPwdPue { get; set; }
    }
}
