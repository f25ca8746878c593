using CYVIVO.Core.Common;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// 接口请求参数：服务地址与登录账号
    /// </summary>
    public class RequestParameter
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// 登录用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// 接口请求参数帮助类：从设置文件的 "ApiRequest" 节读取 Uri、UserName、Password
    /// </summary>
    public static class ParamHelper
    {
        /// <summary>
        /// 设置文件中的节名
        /// </summary>
        public const string SectionName = "ApiRequest";

        /// <summary>
        /// 取接口请求参数
        /// </summary>
        public static RequestParameter GetRequestParameter()
        {
            return new RequestParameter
            {
                Uri = AppConfiguration.GetConfig<string>(SectionName + ".Uri"),
                UserName = AppConfiguration.GetConfig<string>(SectionName + ".UserName"),
                Password = AppConfiguration.GetConfig<string>(SectionName + ".Password"),
            };
        }
    }
}
