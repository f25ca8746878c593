namespace CYVIVO.WMS
{
    /// <summary>
    /// Result of assigning a barcode to an allocation line, naming either a target location or a
    /// target station.
    /// </summary>
    public class ConfirmAssignLpnData
    {
        /// <summary>
        /// 分配明细Id
        /// </summary>
        public double BillDtlAssignId { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 分配库位id
        /// </summary>
        public double AssignLocId { get; set; }

        /// <summary>
        /// 分配库位
        /// </summary>
        public string AssignLoc { get; set; }

        /// <summary>
        /// 分配站台id
        /// </summary>
        public string ToStation { get; set; }

        /// <summary>
        /// 是否拣货
        /// </summary>
        public bool IsPick { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// Plain carriers with no checks; callers decide their meaning.
        /// </summary>
        public double StorageAreaId { get; set; }
        public int Priority { get; set; }
        public string SoNos { get; set; }
        public string BillNo { get; set; }
        public string Model { get; set; }
    }
}
