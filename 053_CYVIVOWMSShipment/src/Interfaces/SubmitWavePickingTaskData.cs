using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Confirmation of one wave picking task. ConfirmLpn, ConfirmLot and ConfirmPickingQty may
    /// differ from the assigned stock record in PickingLotLpnOnhandId. Neither label list is
    /// initialized, so a caller that sends no labels leaves it null, not empty.
    /// </summary>
    public class SubmitWavePickingTaskData : SubmitTaskData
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
        /// 确认Lpn
        /// </summary>
        public string ConfirmLpn { get; set; }

        /// <summary>
        /// 确认批次
        /// </summary>
        public string ConfirmLot { get; set; }

        /// <summary>
        /// 容器码
        /// </summary>
        public string ContainerCode { get; set; }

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
