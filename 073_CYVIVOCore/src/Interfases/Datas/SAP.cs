using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SAP配置参数实体类
    /// </summary>
    public class SAP
    {
        /// <summary>
        /// SAP账号
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// SAP密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 客户端编号(sap-client)
        /// </summary>
        public string MANDT { get; set; }
    }
}
