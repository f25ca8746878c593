namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos
{
    /// <summary>
    /// Production order BOM line as returned by the ERP; quantities, numerator and denominator are
    /// strings and need parsing before arithmetic.
    /// </summary>
    public class WorkOrderBomInfo
    {
      
        /// <summary>
        /// 投料单标识
        /// </summary>
        public string FBOMEntryID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FEntity_FEntryID { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMaterialID2__FNumber { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string FMaterialName1 { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string FMustQty { get; set; }


        /// <summary>
        /// 单据编号
        /// </summary>
        public string FMOBILLNO { get; set; }

        /// <summary>
        /// Bom子项序号
        /// </summary>
        public string FMOENTRYSEQ { get; set; }

        /// <summary>
        /// 分子
        /// </summary>
        public string FNumerator { get; set; }

        /// <summary>
        /// 分母
        /// </summary>
        public string FDenominator { get; set; }

        /// <summary>
        /// FProcessID__FNumber
        /// </summary>
        public string FProcessID__FNumber { get; set; }

        /// <summary>
        /// FOptQueue
        /// </summary>
        public string FOptQueue { get; set; }
        /// <summary>
        /// FMOEntryID
        /// </summary>
        public string FMOEntryID { get; set; }
        /// <summary>
        /// Dates arrive as text and may be empty, so callers must parse them defensively.
        /// </summary>
        public string FModifyDate { get; set; }
        public string FApproveDate { get; set; }

        /// <summary>
        /// Lines with the same replacement group value belong together for substitution.
        /// </summary>
        public string FReplaceGroup { get; set; }

        public string FMATERIALTYPE { get; set; }
        
        /// <summary>
        ///发料仓库 
        /// </summary>
        public string FSTOCKID__FNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 领料类型
        /// </summary>
        public string FISSUETYPE
        {
            get;
            set;
        }
    }
}
