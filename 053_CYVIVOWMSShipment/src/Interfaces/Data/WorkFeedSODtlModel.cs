/*
 * Flat data carrier for one picked allocation detail of a work-order feed requisition. It combines
 * requisition and work order numbers, item fields, lot and production batch, picked quantity, item
 * manager and department for label printing, and has no behavior.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 领料单标签打印：领料单（工单发料）已拣货的分配明细
    /// </summary>
    public class WorkFeedSODtlModel
    {
        /// <summary>分配明细Id</summary>
        public double Id { get; set; }

        /// <summary>领料单号</summary>
        public string SONo { get; set; }

        /// <summary>工单号</summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// ItemId, ItemCode and ItemName describe the same item. The id is a double, matching Id
        /// above.
        /// </summary>
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        /// <summary>规格型号</summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>物料管理员</summary>
        public string ItemManager { get; set; }

        /// <summary>批次（生产批次）</summary>
        public string Lot { get; set; }

        /// <summary>生产批次</summary>
        public string ProductBatch { get; set; }

        /// <summary>拣货数量</summary>
        public decimal Qty { get; set; }

        /// <summary>领料部门</summary>
        public string Department { get; set; }
    }
}
