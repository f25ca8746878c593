namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.EnterpriseInfos
{
    /// <summary>
    /// 【WMS】部门
    /// </summary>
    public class EnterpriseInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public string FDEPTID { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 上级部门编码
        /// </summary>
        public string FParentID__FNumber { get; set; }
        /// <summary>
        /// 部门分类编码
        /// </summary>
        public string F_evtatro_depclassify__FNumber { get; set; }
        /// <summary>
        /// 级次BIT0——20位（0为末级，1为非末级）,当前组织层级类型的大部门不为-1，当前组织层级类型的末级部门为-1
        /// </summary>
        public string FDepth { get; set; }
    }
}
