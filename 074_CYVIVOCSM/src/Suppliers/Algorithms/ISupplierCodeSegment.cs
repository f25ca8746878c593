namespace CYVIVO.CSM.Suppliers.Algorithms
{
    /// <summary>
    /// 提供供应商编码作为编号编码段的实体
    /// </summary>
    public interface ISupplierCodeSegment
    {
        /// <summary>
        /// 供应商编码
        /// </summary>
        string GetSupplierCode();
    }
}
