/*
 * Data carriers that report kitting results back for each demand. DemandCallBackEvent holds two
 * lists: one row per demand with its kitting state, kitted quantity, expected kitting date and
 * order codes, and one row per pairing of a demand item with a supply. The two lists are tied
 * together only through DemandId, so each detail row's DemandId should match a DemandCallBackInfo
 * in the same event. Both row types are Serializable.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Common;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents
{
    public class DemandCallBackEvent
    {
        public List<DemandCallBackInfo> DemandInfoList { get; set; }
        public List<DemandDetailCallBackInfo> DemandDetailInfoList { get; set; }
    }

    [Serializable]
    public class DemandCallBackInfo
    {
        /// <summary>
        /// A double, the same type as DemandInfo.Id, so an id can be copied over without
        /// conversion.
        /// </summary>
        public double DemandId { get; set; }
        public DemandSourceType DemandSourceType { get; set; }
        public KittingState KittingState { get; set; }
        public decimal KittingQty { get; set; }
        public DateTime? ExpectKittingDate { get; set; }

        public string SaleOrderCode { get; set; }
        public string ProductOrderCode { get; set; }
        public string ProcessOrderCode { get; set; }
        public string WoNo { get; set; }
        public string PlanCode { get; set; }
        public string PlanTaskDetailId { get; set; }
        public decimal DemandQty { get; set; }
    }
    [Serializable]
    public class DemandDetailCallBackInfo
    {
        #region 需求层
        /// <summary>
        /// Detail fields are grouped by layer: the demand item, the quantity of that item placed on
        /// a supply, and the supply itself.
        /// </summary>
        public double DemandId { get; set; }
        public decimal DemandQty { get; set; }
        public double? ProcessTechOrderBomId { get; set; }
        public double DemandItemId { get; set; }
        public string DemandItemExtProp { get; set; }
        public string DemandItemExtPropName { get; set; }
        #endregion
        #region 需求物料供给层
        public decimal SupplyDemandQty { get; set; }
        #endregion
        #region 供给层
        public double SupplyItemId { get; set; }
        public string SupplyItemExtProp { get; set; }
        public string SupplyItemExtPropName { get; set; }
        public decimal SupplyQty { get; set; }
        public DateTime SupplyDate { get; set; }
        public SupplySourceType SupplySourceType { get; set; }
        #endregion
    }
}
