/*
 * Describes one work order routing step on top of ErpInfoData: mostly string keys and numbers,
 * plus a Process object, a nullable double CategoryId and a Category string.
 */
using CYVIVO.Tech.Processs;
using System;


namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    [Serializable]
    public class WorkOrderRoutingProcessData : ErpInfoData
    {
        public string FID { get; set; }
        public string FMONumber { get; set; }
        public string FMOEntrySeq { get; set; }
        public string FOperNumber { get; set; }
        public string FWorkCenterId { get; set; }
        public string FProcessId { get; set; }
        public string FOptCtrlCodeId { get; set; }
        public string FSubEntity_FDetailID { get; set; }
        public string FDetailID { get; set; }
        public string FMOENTRYID { get; set; }
        /// <summary>
        /// FMOQty is text, not a number, so callers must parse it before any arithmetic.
        /// </summary>
        public string FMOQty { get; set; }
        public string FBillNo { get; set; }
        /// <summary>
        /// Null when no category id has been set.
        /// </summary>
        public double? CategoryId { get; set; }
        public Process Process { get; set; }
        public string Category { get; set; }
        public string FRouteIdNumber { get; set; }
    }
}
