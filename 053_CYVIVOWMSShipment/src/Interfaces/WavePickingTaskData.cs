/*
 * Extends the shared task record with wave-picking fields: order type, sowing station,
 * serial-number and location flags, item and source ids, source and target warehouse, bin and
 * location codes, quantities, state text and assignee lists. It holds data only and has no
 * methods.
 */
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class WavePickingTaskData : TaskData
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }

        /// <summary>
        /// 分拣站编码
        /// </summary>
        public string SowStationCode { get; set; }

        /// <summary>
        /// 是否SN物料
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// SN数量
        /// </summary>
        public decimal SerialQty { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 波次ship_id
        /// </summary>
        public double TaskSourceId { get; set; }

        /// <summary>
        /// 有无库位
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// These members carry no comments, so their roles come only from their names and types.
        /// </summary>
        public string No { get; set; }
        public int Type { get; set; }
        public string BillDtlNo { get; set; }
        public string WaveNo { get; set; }
        public string FromLotCode { get; set; }
        public decimal AvailableQty { get; set; }
        public string FromWarehouseExactCode { get; set; }
        public string FromAreaBinCode { get; set; }
        public string FromStorageLocationCode { get; set; }
        public string ToWarehouseExactCode { get; set; }
        public string ToAreaBinCode { get; set; }
        public string ToStorageLocationCode { get; set; }
        /// <summary>
        /// These ids are nullable, so an unset source warehouse or location reads as null rather
        /// than 0.
        /// </summary>
        public double? FromWarehouseExactId { get; set; }
        public double? FromStorageLocationId { get; set; }
        public OperationType OperationType { get; set; }
        /// <summary>
        /// Nullable quantities keep an unset value apart from a real zero.
        /// </summary>
        public decimal? CommandQty { get; set; }
        public decimal? OperationQty { get; set; }
        public string StateLabel { get; set; }
        public string QueueState { get; set; }
        /// <summary>
        /// The lists have no initializer and start as null, so callers must create them before
        /// adding items.
        /// </summary>
        public System.Collections.Generic.List<string> AssignedByList { get; set; }
        public string ReceiveByName { get; set; }
        public System.Collections.Generic.List<string> ReceiveBys { get; set; }
        public double? ReceiveBy { get; set; }
        public System.DateTime? ExpectCompleteTime { get; set; }
        /// <summary>
        /// These flags default to false when no value is set.
        /// </summary>
        public bool IsPutLoc { get; set; }
        public bool RequireSn { get; set; }
        public bool HasExcelImportLog { get; set; }
        public bool RequireTagFlag { get; set; }

    }
}
