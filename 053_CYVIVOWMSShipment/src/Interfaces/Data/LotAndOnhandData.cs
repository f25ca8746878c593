/*
 * Pairs a ConfrimLot code with a list of LPN stock records, each carrying one LPN's quantities at
 * a location along with its item, lot, storer, project and state. Both types are plain settable
 * properties with no logic, so nothing here enforces that the listed records carry the ConfrimLot
 * value.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// OnhandDatas has no initializer, so it stays null until assigned, and callers must check it
    /// before iterating.
    /// </summary>
    public class LotAndOnhandData
    {
        /// <summary>
        /// 确认Lot
        /// </summary>
        public string ConfrimLot { get; set; }

        /// <summary>
        /// 匹配的库存信息
        /// </summary>
        public List<LpnOnHandData> OnhandDatas { get; set; }
    }

    public class LpnOnHandData
    {
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>  
        /// 库存状态  
        /// </summary>  
        public string OnhandState { get; set; }
        /// <summary>  
        /// 货主  
        /// </summary>  
        public string StorerCode { get; set; }

        /// <summary>  
        /// 项目  
        /// </summary>  
        public string ProjectNo { get; set; }
        /// <summary>  
        /// 可用数量  
        /// </summary>  
        public decimal AvailableQty { get; set; }

        /// <summary>  
        /// 持有数量  
        /// </summary>  
        public decimal AllottedQty { get; set; }

        /// <summary>  
        /// 任务单号  
        /// </summary>  
        public string TaskNo { get; set; }

        /// <summary>  
        /// 用做存储物料属性  
        /// </summary>  
        public string ItemExtProp { get; set; }

        public double LotId { get; set; }
        public double LocationId { get; set; }
        public string LocationCode { get; set; }
        public string SupplierOnhandCode { get; set; }
        public string LotMaker { get; set; }
        /// <summary>
        /// LotDate is nullable, so a lot without a date reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LotDate { get; set; }
        public string Lpn { get; set; }
        public string QCNo { get; set; }
        /// <summary>
        /// LpnQty and LpnAllocateQty are held separately from AvailableQty and AllottedQty, and no
        /// property here derives one from another.
        /// </summary>
        public decimal LpnQty { get; set; }
        public decimal LpnAllocateQty { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemModel { get; set; }
        public string ItemUnitCode { get; set; }
        /// <summary>
        /// State holds the onhand state as the enum, while OnhandState above holds it as a string,
        /// and the two are set independently.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState State { get; set; }
    }
}
