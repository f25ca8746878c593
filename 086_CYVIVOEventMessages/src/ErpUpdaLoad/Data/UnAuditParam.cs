using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// Unaudit request. IsVerifyProcInst defaults to the string "true", not a bool, because the
    /// value is passed through as text. The org ids are non-nullable and default to 0 when not
    /// assigned.
    /// </summary>
    public class UnAuditParam
    {
        /// <summary>
        /// 常量："true"
        /// </summary>
        public string IsVerifyProcInst { get; set; } = "true";
        
        /// <summary>
        /// 组织Id
        /// </summary>
        public int CreateOrgId { get; set; }

        /// <summary>
        /// 编码集合
        /// </summary>
        public List<string> Numbers { get; set; }

        /// <summary>
        /// 单据Id字符集
        /// </summary>
        public string Ids { get; set; }

        /// <summary>
        /// 是否忽略交互性
        /// </summary>
        public string InterationFlags { get; set; }

        /// <summary>
        /// 忽略交互性标志
        /// </summary>
        public string IgnoreInterationFlag { get; set; } 

        /// <summary>
        /// 可预定此单据所属的使用组织
        /// </summary>
        public string NetworkCtrl { get; set; }

        /// <summary>
        /// 业务组织Id
        /// </summary>
        public int UseOrgId { get; set; }
    }
}
