using System;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// One outbound assignment line, tying a sales order detail line to the source stock it draws
    /// from, the picking stock and the delivery target. The plain, Picking and Target groups of
    /// location, LPN and lot fields are separate because picking may take stock from a different
    /// location, pallet or lot than was assigned. AssignQty is in the main unit; PickingQty and
    /// ShippingQty are held apart so a line can be assigned, picked and shipped in separate steps.
    /// AssignDate, PickingDate and ShippingDate are non-nullable DateTime, so a step not yet done
    /// reads as DateTime.MinValue, not null. Check IsPicking or IsConfirm rather than the dates to
    /// learn which steps have happened. Ids here are strings, unlike the double ids used by most
    /// other models in this suite, so convert before comparing across models.
    /// </summary>
    [Serializable]
    public class SoAssignData
    {
        /// <summary>
        /// 对应销售单明细行号
        /// </summary>
        public string ShippingOrderDetailLineNo { get; set; }

        /// <summary>
        /// 出库分配Id
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// 物料代码
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 配置物料描述
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 出库库位Id
        /// </summary>
        public string SourceStorageLocationId { get; set; }

        /// <summary>
        /// 出库栈板号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotId { get; set; }

        /// <summary>
        /// 属性1
        /// </summary>
        public string LotAtt01 { get; set; }

        /// <summary>
        /// 属性2
        /// </summary>
        public string LotAtt02 { get; set; }

        /// <summary>
        /// 属性4
        /// </summary>
        public string LotAtt04 { get; set; }

        /// <summary>
        /// 主单位分配数量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public string LotLpnOnhandState { get; set; }

        /// <summary>
        /// 货主对象
        /// </summary>
        public string LotLpnOnhandStorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string LotLpnOnhandProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string LotLpnOnhandTaskNo { get; set; }

        /// <summary>
        /// 拣货库位Id
        /// </summary>
        public string PickingStorageLocationId { get; set; }

        /// <summary>
        /// 拣货栈板号
        /// </summary>
        public string PickingLpn { get; set; }

        /// <summary>
        /// 拣货批次号
        /// </summary>
        public string PickingLotId { get; set; }

        /// <summary>
        /// 拣货库存状态
        /// </summary>
        public string PickingLotLpnOnhandState { get; set; }

        /// <summary>
        /// 拣货货主对象
        /// </summary>
        public string PickingLotLpnOnhandStorerCode { get; set; }

        /// <summary>
        /// 拣货项目
        /// </summary>
        public string PickingLotLpnOnhandProjectNo { get; set; }

        /// <summary>
        /// 拣货任务
        /// </summary>
        public string PickingLotLpnOnhandTaskNo { get; set; }

        /// <summary>
        /// 配送库位Id
        /// </summary>
        public string TargetStorageLocationId { get; set; }

        /// <summary>
        /// 配送LPN
        /// </summary>
        public string TargetLpn { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }

        /// <summary>
        /// 出库数量
        /// </summary>
        public decimal ShippingQty { get; set; }

        /// <summary>
        /// 是否已确认
        /// </summary>
        public bool IsConfirm { get; set; }

        /// <summary>
        /// 是否已拣货
        /// </summary>
        public bool IsPicking { get; set; }

        /// <summary>
        /// 是否未确认分配
        /// </summary>
        public bool IsUnconfirmAssigning { get; set; }

        /// <summary>
        /// 分配日期
        /// </summary>
        public DateTime AssignDate { get; set; }

        /// <summary>
        /// 分配人Id
        /// </summary>
        public string AssignerId { get; set; }

        /// <summary>
        /// 拣货日期
        /// </summary>
        public DateTime PickingDate { get; set; }

        /// <summary>
        /// 拣货人Id
        /// </summary>
        public string PickerId { get; set; }

        /// <summary>
        /// 发货日期
        /// </summary>
        public DateTime ShippingDate { get; set; }

        /// <summary>
        /// 发货人Id
        /// </summary>
        public string ShipperId { get; set; }

        /// <summary>
        /// 是否手工调计划
        /// </summary>
        public bool IsManual { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
