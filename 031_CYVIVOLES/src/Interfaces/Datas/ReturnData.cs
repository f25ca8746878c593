using System;
using System.Collections.Generic;

namespace CYVIVO.LES.Interfaces.Datas
{
    /// <summary>
    /// 退料数据
    /// </summary>
    [Serializable]
    public class ReturnData
    {
        /// <summary>
        /// 退料库位编码
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 退料原因
        /// </summary>
        public string Reason { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 事务Id
        /// </summary>
        public double? TransactionId { get; set; }
        /// <summary>
        /// 退料仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }
        /// <summary>
        /// 补料原因编码
        /// </summary>
        public string RepItemCode { get; set; }
        /// <summary>
        /// 退往的ERP仓库Id
        /// </summary>
        public double? ToErpWarehouseId { get; set; }
        /// <summary>
        /// 责任部门Id
        /// </summary>
        public double? RepDepartId { get; set; }
        /// <summary>
        /// 责任人Id
        /// </summary>
        public double? RepPersonId { get; set; }
    }
}
