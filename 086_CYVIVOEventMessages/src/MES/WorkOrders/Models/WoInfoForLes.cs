/*
 * Data shapes returned by the IWorkOrderQuery lookups for LES. A WoInfoForLes holds one work order
 * with its optional factory, workshop and resource Ids, its planned start and a list of
 * WoBomInfoForLes lines. Each BOM line carries item, ERP and quantity figures plus
 * WoBomPropertyValueInfo property values. WorkOrderResourceInfo separately gives the resource and
 * workshop of a work order. List properties start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.WorkOrders.Models
{
    /// <summary>
    /// LES 用的工单信息
    /// </summary>
    [Serializable]
    public class WoInfoForLes
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// Nullable, like WorkShopId and ResourceId; GetWoInfoForLes takes the same three Ids as
        /// optional filter arguments.
        /// </summary>
        public double? FactoryId { get; set; }

        public double? WorkShopId { get; set; }

        public double? ResourceId { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanBeginDate { get; set; }

        /// <summary>
        /// 工单BOM
        /// </summary>
        public List<WoBomInfoForLes> WoBomInfos { get; set; } = new List<WoBomInfoForLes>();
    }

    /// <summary>
    /// LES 用的工单BOM信息
    /// </summary>
    [Serializable]
    public class WoBomInfoForLes
    {
        /// <summary>
        /// 工单BOM Id
        /// </summary>
        public double Id { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string ErpKey { get; set; }

        public double? ErpWarehouseId { get; set; }

        public string ErpWarehouseName { get; set; }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequestQty { get; set; }

        /// <summary>
        /// Nullable, unlike RequestQty, so an absent value stays distinguishable from zero.
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 已扣数量
        /// </summary>
        public decimal? DeductedQty { get; set; }

        /// <summary>
        /// 首发数量
        /// </summary>
        public decimal FirstIssuanceQty { get; set; }

        /// <summary>
        /// 线边库存
        /// </summary>
        public decimal OnhandQty { get; set; }

        /// <summary>
        /// 物料扩展属性值
        /// </summary>
        public List<WoBomPropertyValueInfo> WoBomPropertyValueInfos { get; set; } = new List<WoBomPropertyValueInfo>();
    }

    /// <summary>
    /// 工单BOM的物料扩展属性值
    /// </summary>
    [Serializable]
    public class WoBomPropertyValueInfo
    {
        public double WoBomId { get; set; }

        /// <summary>
        /// DefinitionId and DefinitionName mirror ItemPropertyData, with Value in place of
        /// DefinitionValue.
        /// </summary>
        public double DefinitionId { get; set; }

        public string DefinitionName { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// 工单的产线、车间
    /// </summary>
    [Serializable]
    public class WorkOrderResourceInfo
    {
        public double WorkOrderId { get; set; }

        /// <summary>
        /// WorkShopId and ResourceResourceId are separate nullable fields, so the two can differ
        /// for one work order.
        /// </summary>
        public double? ResourceId { get; set; }

        /// <summary>
        /// 产线所属车间（退料按它记车间）
        /// </summary>
        public double? ResourceResourceId { get; set; }

        public double? WorkShopId { get; set; }
    }
}
