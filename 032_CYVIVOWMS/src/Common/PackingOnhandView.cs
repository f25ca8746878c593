using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装库存组：按顶层包装号与物料、库位、批次、LPN、扩展属性、货主、项目、任务、库存状态汇总的数量
    /// </summary>
    [Serializable]
    public class PackingOnhandView
    {
        /// <summary>
        /// 包装号（顶层）
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double StorageLocationId { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 批次（同 Lot）
        /// </summary>
        public string LotCode { get => Lot; set => Lot = value; }

        /// <summary>
        /// 出库单明细Id
        /// </summary>
        public double? ShippingOrderDetailId { get; set; }

        /// <summary>
        /// 是否已被替换
        /// </summary>
        public bool IsReplace { get; set; }
    }
}
