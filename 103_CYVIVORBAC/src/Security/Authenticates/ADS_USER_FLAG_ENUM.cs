namespace CYVIVO.Rbac.Security.Authenticates
{
    /// <summary>
    /// AD 账户 userAccountControl 标志位
    /// </summary>
    public enum ADS_USER_FLAG_ENUM
    {
        /// <summary>
        /// 账户已禁用
        /// </summary>
        ADS_UF_ACCOUNTDISABLE = 0x2,
    }
}
