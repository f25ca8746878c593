using CYVIVO.Core.Enums;
using CYVIVO.Packages.ItemLabels;
using System.Collections.Generic;
using CYVIVO.WMS.Interfaces.Datas;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Request sent when a manual replenishment is submitted. It carries two stock record ids: the
    /// one that was assigned and the one the operator confirmed, so the server can tell whether a
    /// different stock record was used. Qty is the amount in this submission, and UnFinishQty and
    /// DtlQty hold what is left after it on the order and on the detail line. The label lists may
    /// be null, since no initializer is set.
    /// </summary>
    public class SubmitManualReplenishmentData
    {
        /// <summary>
        /// 分配关联库存Id
        /// </summary>
        public double AssignLotLpnOnhandId { get; set; }

        /// <summary>
        /// 确认关联库存Id
        /// </summary>
        public double ConfirmLotLpnOnhandId { get; set; }

        /// <summary>
        /// 本次提交的补货数量数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 确认补货数量
        /// </summary>
        public decimal ConfirmReplenishQty { get; set; }

        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string ToLocCode { get; set; }

        /// <summary>
        /// 目标拣货库位编码
        /// </summary>
        public string PickToLoc { get; set; }

        /// <summary>
        /// 目标Lpn
        /// </summary>
        public string ToLpn { get; set; }

        /// <summary>
        /// 目标拣货Lpn
        /// </summary>
        public string PickToLpn { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string ConfirmLot { get; set; }

        /// <summary>
        /// 托盘号
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 出库单类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 来源仓库Id
        /// </summary>
        public double SourceWarehouseId { get; set; }

        /// <summary>
        /// 执行完成后剩余的未完成的数量（单号）
        /// </summary>
        public decimal UnFinishQty { get; set; }

        /// <summary>
        /// 执行完成后剩余的未完成的数量（明细）
        /// </summary>
        public decimal DtlQty { get; set; }

        /// <summary>
        /// 包装标签列表
        /// </summary>
        public List<PackageLabelData> PackageLabelList { get; set; }

        /// <summary>
        /// SN标签列表
        /// </summary>
        public List<PackingLabelSnData> SNList { get; set; }
    }
}
