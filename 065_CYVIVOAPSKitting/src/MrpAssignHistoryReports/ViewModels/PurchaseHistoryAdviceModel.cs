using System;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels
{
    /// <summary>
    /// 历史备货建议
    /// </summary>
    [Serializable]
    public class PurchaseHistoryAdviceModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public DemandSourceType DemandSourceType { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public ProjectType ProjectType { get; set; }

        /// <summary>
        /// 分配单名称
        /// </summary>
        public string AssignName { get; set; }

        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder { get; set; }

        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrderCode { get; set; }

        /// <summary>
        /// 销售订单号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 需求创建类型
        /// </summary>
        public CreateType CreateType { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 供应物料ID
        /// </summary>
        public double SupplyItemId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string SupplyItemExtProp { get; set; }

        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string SupplyItemExtPropName { get; set; }

        /// <summary>
        /// 建议采购量
        /// </summary>
        public decimal DemandQty { get; set; }

        /// <summary>
        /// 采购报告
        /// </summary>
        public double ReportId { get; set; }

        /// <summary>
        /// 采购来源
        /// </summary>
        public PurchaseSource PurchaseSource { get; set; }

        /// <summary>
        /// 预计到料时间(备货制)
        /// </summary>
        public DateTime ProposedArrivalDate { get; set; }

        /// <summary>
        /// 库存已分配量
        /// </summary>
        public decimal StockAssignQty { get; set; }

        /// <summary>
        /// 在途已分配量
        /// </summary>
        public decimal OnWayAssignQty { get; set; }

        /// <summary>
        /// 是否已确认
        /// </summary>
        public bool IsCompared { get; set; }
    }
}
