namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.QMInspectBills
{
    /// <summary>
    /// 【WMS】检验结果处理
    /// </summary>
    public class QMInspectBillInfo
    {
        /// <summary>
        /// Quantities in this record are text; compare or sum them only after parsing, since a
        /// plain string comparison orders "10" before "9".
        /// </summary>
        public string FID { get;set; }
        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSrcBillNo { get; set; }
        /// <summary>
        /// 源单行号
        /// </summary>
        public string FSrcEntrySeq { get; set; }
        /// <summary>
        /// 检验结果
        /// </summary>
        public string FInspectResult { get; set; }
        /// <summary>
        /// 使用方式
        /// </summary>
        public string FPolicyStatus { get; set; }
        /// <summary>
        /// 合格数
        /// </summary>
        public string FQualifiedQty { get; set; }
        /// <summary>
        /// 不合格数
        /// </summary>
        public string FUnqualifiedQty { get; set; }
        /// <summary>
        /// 免检策略
        /// </summary>
        public string FUsePolicy { get; set; }
        /// <summary>
        /// 样本破坏者
        /// </summary>
        public string FSampleDamageBearer { get; set; }
        /// <summary>
        /// 样本破坏数
        /// </summary>
        public string FSampleDamageQty { get; set; }

        /// <summary>
        /// 源单分录ID
        /// </summary>
        public string FSrcEntryId0 { get; set; }
        /// <summary>
        /// 源单单据内码
        /// </summary>
        public string FSrcInterId0 { get; set; }
        
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
    }
}
