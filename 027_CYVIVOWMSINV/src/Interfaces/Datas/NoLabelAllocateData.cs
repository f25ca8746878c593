using System;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Request to allocate stock that carries no labels, from one warehouse to a target warehouse
    /// and its ERP location.
    /// </summary>
    [Serializable]
    public class NoLabelAllocateData
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 原仓库ID
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 目标仓库ID
        /// </summary>
        public double TargetWarehouseId { get; set; }
        /// <summary>
        /// 目标ERP交互库位
        /// </summary>
        public double TargetErpWarehouseId { get; set; }

    }
}
