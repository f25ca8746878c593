using CYVIVO.ERPInterface.Common.Datas;
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// Audit request body. The flag properties are strings, for example "false" and "true", not
    /// booleans.
    /// </summary>
    [System.Serializable]
    public class AuditParam
    {
        /// <summary>
        /// 凭证创建组织
        /// </summary>
        public double CreateOrgId { get; set; }     
        /// <summary>
        /// 编号集合
        /// </summary>
        public List<string> Numbers { get; set; }=new List<string>();
        /// <summary>
        /// 内码集合
        /// </summary>
        public string Ids { get; set; }= "";
        /// <summary>
        /// 标志
        /// </summary>
        public string InterationFlags { get; set; }="";
        /// <summary>
        /// 网控标志
        /// </summary>
        public string NetworkCtrl { get; set; } = "false";
        /// <summary>
        /// 是否验证工作流
        /// </summary>
        public string IsVerifyProcInst { get; set; } = "false";
        /// <summary>
        /// 是否忽略交互
        /// </summary>
        public string IgnoreInterationFlag { get; set; } = "true";
    }
}
