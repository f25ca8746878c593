namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// SRM 单点登录 接口
    /// </summary>
    public interface ISRMLogin
    {
        /// <summary>
        /// 获取应用程序Token
        /// </summary>
        string GetAppToken();

        /// <summary>
        /// 获取访问Sessiontoken
        /// </summary>
        string GetAccessToken();

        /// <summary>
        /// 登录SRM并返回访问目标页的地址
        /// </summary>
        /// <param name="targetPath">目标页路径</param>
        string SRMLogin(string targetPath);
    }
}
