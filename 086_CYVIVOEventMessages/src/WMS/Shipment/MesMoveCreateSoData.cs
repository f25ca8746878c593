using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 挪料创建出库单数据（MES/LES 挪料时按工单、车间传入的标签）
    /// </summary>
    [Serializable]
    public class MesMoveCreateSoData
    {
        /// <summary>
        /// 车间Id
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 目标ERP Key
        /// </summary>
        public string GoalErpkey { get; set; }

        /// <summary>
        /// 线边仓Id
        /// </summary>
        public List<double> XwWhId { get; set; } = new List<double>();

        /// <summary>
        /// 标签
        /// </summary>
        public List<MesLabelData> MesLabelDatas { get; set; } = new List<MesLabelData>();
    }

    /// <summary>
    /// MES 传入的标签数据
    /// </summary>
    [Serializable]
    public class MesLabelData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 目标ERP Key
        /// </summary>
        public string GoalErpKey { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsFail { get; set; }
    }
}
