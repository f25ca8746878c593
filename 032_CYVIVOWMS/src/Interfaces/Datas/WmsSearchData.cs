/*
 * Holds the result of resolving one scanned keyword, plus a small id/code/name record.
 * GetAutoScanForInv fills an AutoScanData with only the fields that fit the kind of match it
 * found, and leaves the rest at their defaults.
 */
using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    public class AutoScanData
    {
        public double Id { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// GetAutoScanForInv sets this to tell callers which lookup matched: 0 storage location, 1
        /// LPN, 3 item, 4 project, 5 employee customer (StorerCode), 6 task number, 7 lot.
        /// </summary>
        public int Type { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// An LPN match fills LocId and LocCode from the first onhand row. A location match writes
        /// the location's Id into Id instead.
        /// </summary>
        public double LocId { get; set; }
        public bool IsLiKu { get; set; }
        public bool IsTempLoc { get; set; }
        public double? ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemUnitName { get; set; }

        public string ItemExtPropName { get; set; }
        public string ItemExtProp { get; set; }
        public string Lpn { get; set; }
        public string LpnModel { get; set; }
        public string WarehouseCode { get; set; }
        public string LotCode { get; set; }
        public decimal Qty { get; set; }
        public DateTime? ProductionDate { get; set; }
        public DateTime? InvalidDate { get; set; }
        public DateTime? CollectTime { get; set; }
        public string ProductBatch { get; set; }
        public decimal? LotAtt05 { get; set; }
        public string LotAtt06 { get; set; }
        public string LotAtt07 { get; set; }
        public string LotAtt08 { get; set; }
        public string LotAtt09 { get; set; }
        public string LotAtt10 { get; set; }
        public string LotAtt11 { get; set; }
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// Set to the scanned keyword when it matches an employee-type customer.
        /// </summary>
        public string StorerCode { get; set; }

        public string ProjectNo { get; set; }

        public string TaskNo { get; set; }

        public string OnhandState { get; set; }

        public bool IsMix { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemManager { get; set; }
    }

    public class ScanLocData
    {
        public double Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
