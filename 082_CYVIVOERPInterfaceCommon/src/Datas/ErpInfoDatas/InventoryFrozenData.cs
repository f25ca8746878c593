using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Stock freeze request approved in OA. AuditDate is non-nullable and reads as
    /// DateTime.MinValue if missing.
    /// </summary>
    [Serializable]
    public class InventoryFrozenData : ErpInfoData
    {
        /// <summary>
        /// Oa流程单号
        /// </summary>
        public string AudiNo { get; set; }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 合同订单明细编号
        /// </summary>
        public string SaleOrderLineNo { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 仓库编号
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 审批人
        /// </summary>
        public string AuditBy { get; set; }

        /// <summary>
        /// 审批日期
        /// </summary>
        public DateTime AuditDate { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        ///  合同行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 主色谱
        /// </summary>
        public string ColorMasterNum { get; set; }

        /// <summary>
        /// 辅色谱
        /// </summary>
        public string ColorMasterAdd { get; set; }

      
    }
}
