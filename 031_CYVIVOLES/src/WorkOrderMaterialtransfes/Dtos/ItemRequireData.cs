/*
 * Plain serializable data holder with auto-properties and no logic or validation.
 */
using System;

namespace CYVIVO.LES.WorkOrderMaterialtransfes.Dtos
{
    /// <summary>
    /// 工单物料需求（挪料、领料时按工单BOM计算的需求行）
    /// </summary>
    [Serializable]
    public class ItemRequireData
    {
        /// <summary>
        /// The item id is a non-nullable double. The manager, warehouse, location and ERP warehouse
        /// ids below are nullable, and each travels with a code or name string.
        /// </summary>
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public double? ItemManagerId { get; set; }
        public string ItemManagerName { get; set; }
        /// <summary>
        /// 工单总需量
        /// </summary>
        public decimal WoTotalQty { get; set; }
        /// <summary>
        /// 工单剩余需量
        /// </summary>
        public decimal WoSurplusQty { get; set; }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequireQty { get; set; }
        public double? WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        /// <summary>
        /// Location id and code are separate values; nothing here keeps them consistent with each
        /// other or with the warehouse.
        /// </summary>
        public double? LocId { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// 是否手动接收
        /// </summary>
        public bool IsEnabelManualRec { get; set; }
        /// <summary>
        /// 扩展属性是否可编辑
        /// </summary>
        public bool IsAllowEdit { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// Non-nullable, so an unset require date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime RequireDate { get; set; }
        public string ErpKey { get; set; }
        public double? ErpWarehouseId { get; set; }
        public string ErpWarehouseName { get; set; }
    }
}
