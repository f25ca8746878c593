/*
 * Holds one work order entry as string properties. DbWorkWordController uses a new instance as the
 * field template of its PRD_MO query and maps each returned row into a WorkOrderInf, parsing the
 * date and quantity text at that point.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos
{
    public class WorkOrderInfo
    {
        public string FID { get; set; }

        public string FBillNo { get; set; }

        public string FBillType__FName { get; set; }

        /// <summary>
        /// Becomes both ErpKey and FTreeEntity_FEntryId of the WorkOrderInf, so one instance stands
        /// for one entry line, not for a whole order.
        /// </summary>
        public string FTreeEntity_FEntryId { get; set; }

        public string FTreeEntity_FSeq { get; set; }

        public string FMaterialId__FNumber { get; set; }

        public string FMaterialName { get; set; }

        /// <summary>
        /// Parsed once and copied into both PlanQty and OrderQty.
        /// </summary>
        public string FQty { get; set; }

        public string FStatus { get; set; }

        public string FSALEORDERNO { get; set; }

        public string FPlanFinishDate { get; set; }

        /// <summary>
        /// Converted with Convert.ToDateTime, which throws on malformed text instead of falling
        /// back to a default.
        /// </summary>
        public string FPlanStartDate { get; set; }

        public string FRoutingId__FNumber { get; set; }
        /// <summary>
        /// One value fills both WorkshopCode and ResourceCode.
        /// </summary>
        public string FWorkShopID__FNumber { get; set; }
        public string F_EVTATRO_BASEKF__FNumber { get; set; }

        /// <summary>
        /// Convey, modify, finish and close dates are the four that decide LastUpdateDate and the
        /// incremental filter.
        /// </summary>
        public string FConveyDate { get; set; }
        public string FModifyDate { get; set; }
        public string FCLOSEDATE { get; set; }

        public string FCOSTDATE { get; set; }

        public string FFINISHDATE { get; set; }

        public string FBomId { get; set; }
        public string FBomId__FNumber { get; set; }
        public string FSaleOrderEntryId { get; set; }
        public string FSaleOrderEntrySeq { get; set; }
        public string FReleaseId__FName { get; set; }
        
        public string FDescription { get; set; }
        
        public string F_evtatro_scjd { get; set; }
        
        public string FSrcBillType
        { get; set; }
    }
}
