namespace CYVIVO.Common.UserAgreement
{
    /// <summary>
    /// 用户协议的提供者
    /// </summary>
    public interface IUserAgreement
    {
        /// <summary>
        /// 下载用户协议文本
        /// </summary>
        string DownLoadUserAgreement();

        /// <summary>
        /// 是否启用用户协议的设置
        /// </summary>
        object GetEnableUserAgreement();
    }
}
