/*
 * Defines data shapes for LPN and serial-number scanning. ScanDataOnAfterDisk bundles a
 * multi-location flag, location choices, assignment rows and an SNList that holds a top SN, a unit
 * and LabelSnData entries. SubmitAfterDiskData carries bill, warehouse, LPN, source LPN, model,
 * target location, scanned SN rows and assignment rows with a text quantity. Every list property
 * in the file starts empty.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SNList
    {
        public string TopSn { get; set; }
        public string ItemUnitName { get; set; }
        public List<LabelSnData> LabelSnDatas { get; set; } = new List<CYVIVO.WMS.Shipment.Interfaces.LabelSnData>();
    }

    public class DiskLocationData
    {
        public string LocationCode { get; set; }
        public double LocationId { get; set; }
        public string LocationName { get; set; }
    }

    public class LpnAndSoData
    {
        /// <summary>
        /// Spelled locationCode, unlike LocationCode on DiskLocationData, so code that binds by
        /// name must use this exact spelling.
        /// </summary>
        public string locationCode { get; set; }
        public string Lpn { get; set; }
        public string Model { get; set; }
        public List<DeliverySoAssignData> DeliverySoAssignDatas { get; set; } = new List<DeliverySoAssignData>();
    }

   
    /// <summary>
    /// It is the only type in this file marked Serializable. Its CreateDate is a string, not a
    /// DateTime.
    /// </summary>
    [System.Serializable]
    public class PickLpnBillNoData
    {
        public double BillId { get; set; }

        public string BillNo { get; set; }

        public string OrderType { get; set; }

        public string PriorityType { get; set; }

        public string CustomName { get; set; }

        public string CreateBy { get; set; }
        public string CreateDate { get; set; }
    }

    public class PickingLpnData
    {
        public string ToLocCode { get; set; }

        public List<CYVIVO.Inventory.Interfaces.PileData> PileDatas { get; set; } = new List<CYVIVO.Inventory.Interfaces.PileData>();
    }


      public class ScanDataOnAfterDisk
    {
        /// <summary>
        /// Set independently of LocationCodes; nothing here ties this flag to the list's count.
        /// </summary>
        public bool IsMoreLocation { get; set; }

        public List<DiskLocationData> LocationCodes { get; set; } = new List<DiskLocationData>();

        public List<DeliverySoAssignData> DeliverySoAssignDatas { get; set; } = new List<DeliverySoAssignData>();

        /// <summary>
        /// Starts as an SNList whose own LabelSnDatas list is also empty, so a fresh instance has
        /// no null at either level.
        /// </summary>
        public CYVIVO.WMS.Shipment.Interfaces.SNList SnDatas { get; set; }= new CYVIVO.WMS.Shipment.Interfaces.SNList();
    }


    public class SubmitAfterDiskData
    {
        public double BillId { get; set; }
        public string BillNo { get; set; }
        public double WarehouseId { get; set; }
        public string Lpn { get; set; }

        public string SourceLpn { get; set; }
        public string LpnModel { get; set; }

        public string ToLoc { get; set; }

        public List<PickingLpnSnData> SnDatas { get; set; } = new List<PickingLpnSnData>();

        public List<SoAssignDataAfterDisk> SoAssignDataAfterDisk { get; set; } = new List<SoAssignDataAfterDisk>();
    }


    public class PickingLpnSnData
    {
        public string ScanNo { get; set; }
        public string Sn { get; set; }
        public string AssignId { get; set; }
        public decimal Qty { get; set; }
        public bool IsSerialNumber { get; set; }
    }

    public class SoAssignDataAfterDisk: DeliverySoAssignData
    {
        /// <summary>
        /// Qty is a string here, so a value such as "2.5" must be parsed to a decimal before any
        /// arithmetic.
        /// </summary>
        public string Qty { get; set; }
    }
}
