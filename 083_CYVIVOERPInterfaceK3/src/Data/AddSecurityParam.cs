using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.ERPInterface.K3.Controller;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// 追溯码处理后回传服务器、接口参数类
    /// </summary>
   [System.Serializable]
    public class AddSecurityParam
    {
        /// <summary>
        /// 访问凭据SecurityToken
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string DepartMent { get; set; }
        /// <summary>
        /// 一体化部署  1/0 是/否
        /// </summary>
        public string DeployType { get; set; }

        /// <summary>
        /// 语言类型
        /// </summary>
        public string LanguageType { get; set; }
        /// <summary>
        /// 型号类型
        /// </summary>
        public string ModelType { get; set; }
        /// <summary>
        /// 检验员 
        /// </summary>
        public string Inspector { get; set; }
        /// <summary>
        /// 检验编码（唯一）
        /// </summary>
        public string CheckStr { get; set; }
        /// <summary>
        /// 入库检验单
        /// </summary>
        public string PutCode { get; set; }

        /// <summary>
        /// 电器配件
        /// </summary>
        public string Provided { get; set; }
        /// <summary>
        /// 说明类型
        /// </summary>
        public string MyContent { get; set; }
        /// <summary>
        /// 码
        /// </summary>
        public List<AddSecurityCodeParam> CodeList { get; set; } = new List<AddSecurityCodeParam>();
        /// <summary>
        /// 账户编码
        /// </summary>
        public double UserID { get; set; } = 44;
    }
    /// <summary>
    /// One trace-code record inside AddSecurityParam.CodeList. Every field is a string and may be
    /// left null.
    /// </summary>
    public class AddSecurityCodeParam
    {


        /// <summary>
        /// 主机码(上下线)
        /// </summary>
        public string MyHostCodeStr { get; set; }

        /// <summary>
        /// 旧主机码
        /// </summary>
        public string HostCodeStr { get; set; }
        /// <summary>
        ///本厂码  9/wms
        /// </summary>
        public string ACCodeStr { get; set; }
        /// <summary>
        ///厂商码  10/bos
        /// </summary>
        public string HandleCodeStr { get; set; }
        /// <summary>
        ///厂商码(B)
        /// </summary>
        public string HandleCodeStrB { get; set; }
        /// <summary>
        ///HIDEKEY
        /// </summary>
        public string HideCode { get; set; }
        /// <summary>
        ///统一码-A
        /// </summary>
        public string UnionCodeA { get; set; }
        /// <summary>
        ///统一码=B
        /// </summary>
        public string UnionCodeB { get; set; }
        /// <summary>
        ///统一码=C
        /// </summary>
        public string UnionCodeC { get; set; }
    }
}
