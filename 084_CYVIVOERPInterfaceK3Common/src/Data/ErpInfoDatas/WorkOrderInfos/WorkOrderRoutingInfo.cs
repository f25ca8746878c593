namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos
{
    /// <summary>
    /// Operation plan row mapped by DbWorkOrderProcessController; property names must match the ERP
    /// query field keys.
    /// </summary>
    public class WorkOrderRoutingInfo
    {
        /// <summary>
        /// 单据ID
        /// </summary>        
        public string FID { get; set; }

        /// <summary>
        /// 工序计划编码
        /// </summary>        
        public string FBillNo { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FMONumber { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public string FMOEntrySeq { get; set; }

        /// <summary>
        /// 工序序号
        /// </summary>
        public string FOperNumber { get; set; }

        /// <summary>
        /// 工作中心
        /// </summary>
        public string FWorkCenterId__FName { get; set; }

        /// <summary>
        /// FProcessId__FNumber
        /// </summary>
        public string FProcessId__FNumber { get; set; }

        /// <summary>
        /// FOptCtrlCodeId__FName
        /// </summary>
        public string FOptCtrlCodeId__FName { get; set; }

        /// <summary>
        /// FSubEntity_FDetailID
        /// </summary>
        public string FSubEntity_FDetailID { get; set; }
        /// <summary>
        /// FEntity_FEntryID
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// FMOQty
        /// </summary>
        public string FMOQty { get; set; }
        
        /// <summary>
        /// FMOEntryID
        /// </summary>
        public string FMOEntryID { get; set; }
        
        /// <summary>
        /// FRouteId__FNumber
        /// </summary>
        public string FRouteId__FNumber { get; set; }

        /// <summary>
        /// Both dates are parsed on download with a 2000-01-01 fallback, and the later one becomes
        /// LastUpdateDate.
        /// </summary>
        public string FModifyDate { get; set; }
        public string FApproveDate { get; set; }
    }
}
