using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// Cancel request sent to the ERP. CreateOrgId and UseOrgId are nullable here but not in
    /// UnAuditParam. Ids is a single joined string while Numbers is a list, so callers fill
    /// whichever form the ERP call expects.
    /// </summary>
    public class CancleParam
    {
        /// <summary>
        /// 组织Id
        /// </summary>
        public int? CreateOrgId { get; set; }

        /// <summary>
        /// 编码集合
        /// </summary>
        public List<string> Numbers { get; set; }

        /// <summary>
        /// 单据Id字符集
        /// </summary>
        public string Ids { get; set; }
        
        /// <summary>
        /// 单据Id集合
        /// </summary>
        public object[] PkEntryIds { get; set; }

        /// <summary>
        /// 业务组织Id
        /// </summary>
        public int? UseOrgId { get; set; }

        /// <summary>
        /// 可订阅单据所属的使用组织（取document节点下的networkctrl的org属性）
        /// </summary>
        public string NetworkCtrl { get; set; }

        /// <summary>
        /// 是否忽略交互性
        /// </summary>
        public string IgnoreInterationFlag { get; set; } 
    }
}
