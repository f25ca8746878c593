namespace CYVIVO.ERPInterface.K3.Common.Data
{
    /// <summary>
    /// One product family dimension value as returned by the ERP, all fields as strings.
    /// </summary>
    public class ProductFamilyInfo
    {
        /// <summary>
        /// 产品系列维数值 FEntryId
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary> 维度名称
        /// 产品系列
        /// </summary>
        public string FNUMBER { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string FDATAVALUE { get; set; }
    
    }
}
