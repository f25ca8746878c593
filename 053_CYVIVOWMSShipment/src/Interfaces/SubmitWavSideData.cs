using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Side picking submission for one assigned stock record. It carries a single confirmed pick
    /// quantity, while DetailList spreads the goods across sorting details, each with its own
    /// target and labels. DetailList has no initializer and can be null.
    /// </summary>
    public class SubmitWavSideData : SubmitTaskData
    {
        /// <summary>
        /// 波次号
        /// </summary>
        public string WavePlanCode { get; set; }

        /// <summary>
        /// 分配的库存Id
        /// </summary>
        public double PickingLotLpnOnhandId { get; set; }

        /// <summary>
        /// 确认拣货数量
        /// </summary>
        public decimal ConfirmPickingQty { get; set; }

        /// <summary>
        /// 确认批次
        /// </summary>
        public string ConfirmLot { get; set; }

        /// <summary>
        /// 容器码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 分拣明细列表
        /// </summary>
        public List<SubmitWavSideDtlData> DetailList { get; set; }
    }

    /// <summary>
    /// One sorting detail inside a side picking submission. Qty is this detail's share of the
    /// confirmed pick quantity. ItemExtProp is the lot attribute value and ItemExtPropName is its
    /// display text, so they are two separate fields.
    /// </summary>
    public class SubmitWavSideDtlData
    {
        /// <summary>
        /// 分拣明细Id
        /// </summary>
        public double DtlId { get; set; }

        /// <summary>
        /// 确认拣货数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string ToLocCode { get; set; }

        /// <summary>
        /// 目标Lpn
        /// </summary>
        public string ToLpn { get; set; }

        /// <summary>
        /// 物料批属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料批属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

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
