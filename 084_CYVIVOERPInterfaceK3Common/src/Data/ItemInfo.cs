/*
 * Holds one material record as string properties, with no methods and no validation. Flags such as
 * FIsBatchManage and FIsSNManage, sizes such as FLENGTH and FNETWEIGHT, and the modify and approve
 * dates all stay as raw text. A consumer has to parse each one and decide what to do with empty or
 * malformed values. The custom F_evtatro_ and F_EVTATRO_ fields are stored exactly as they come
 * from the query.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data
{
    public class ItemInfo
    {
        public string FMaterialID { get; set; }

        public string FUseOrgId { get; set; }

        public string FNumber { get; set; }

        public string FName { get; set; }

        public string FSpecification { get; set; }

        public string FBaseUnitId__FNumber { get; set; }

        public string FCategoryID__FNumber { get; set; }

        public string FErpClsID { get; set; }

        /// <summary>
        /// Status stays as the raw text of the query result; no mapping to a boolean happens here.
        /// </summary>
        public string FForbidStatus { get; set; }

        public string FMaterialSRC { get; set; }

        public string FIssueType { get; set; }
        /// <summary>
        /// Both management flags are text; compare them as delivered rather than assuming a boolean
        /// format.
        /// </summary>
        public string FIsBatchManage { get; set; }

        public string FIsSNManage { get; set; }

        public string FReceiveMaxScale { get; set; }

        public string F_evtatro_WLFZR__FNumber { get; set; }

        public string F_EVTATRO_BASEZJY__FNumber { get; set; }
        public string F_EVTATRO_BASECGZX__FNumber { get; set; }
        public string F_evtatro_KCDJ { get; set; }
        public string F_EVTATRO_ZCZH1 { get; set; }
        public string F_EVTATRO_YXQX { get; set; }
        public string FCheckIncoming { get; set; }
        public string FExpUnit { get; set; }
        public string FExpPeriod { get; set; }
        public string F_EVTATRO_XFXH { get; set; }
        public string FStockId__FNumber { get; set; }
        public string F_EVTATRO_CJCKBS { get; set; }
        public string F_evtatro_Sywmc { get; set; }
        public string F_evtatro_YWWLGG { get; set; }
        public string F_evtatro_SPJX { get; set; }

        /// <summary>
        /// Dates as text; an empty value will not parse, so a consumer needs its own fallback.
        /// </summary>
        public string FModifyDate { get; set; }
        public string FApproveDate { get; set; }
        
        /// <summary>
        /// Dimensions, weight and quantities are strings, so parsing them depends on the number
        /// format of the source text.
        /// </summary>
        public string FLENGTH { get; set; }
        public string FWIDTH { get; set; }
        public string FHEIGHT { get; set; }
        public string FNETWEIGHT { get; set; }
        public string FIncreaseQty { get; set; }
        public string FIsEnable { get; set; }
        public string F_evtatro_ywms { get; set; }
        public string F_EVTATRO_ASSISTANT_CPFL { get; set; }
        public string F_EVTATRO_ASSIS_CWFL { get; set; }
        public string F_evtatro_xsqy { get; set; }
        public string F_evtatro_cpjx { get; set; }
        public string F_evtatro_sfhd { get; set; }
    }
}
