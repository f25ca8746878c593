namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 补货拣货
    /// </summary>
    public class ReplenishmentOnHandData
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 计量单位编码
        /// </summary>
        public string UnitCode { get; set; }

        /// <summary>
        /// 未拣货数量
        /// </summary>
        public decimal UnFinishQty { get; set; }

        /// <summary>
        /// 已拣货数量
        /// </summary>
        public decimal FinishQty { get; set; }

        /// <summary>
        /// 来源库位编码
        /// </summary>
        public string FromLocCode { get; set; }

        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string ToLocCode { get; set; }

        /// <summary>
        /// 目标拣货库位编码
        /// </summary>
        public string PickToLoc { get; set; }

        /// <summary>
        /// 源Lpn
        /// </summary>
        public string FromLpn { get; set; }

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
        public string Lot { get; set; }

        /// <summary>
        /// 可拣货数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 分配关联库存Id
        /// </summary>
        public double AssignLotLpnOnhandId { get; set; }

        /// <summary>
        /// 是否有SN
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否有库位
        /// </summary>
        public bool IsLocation { get; set; }
    }
}
