namespace CYVIVO.CSM.Customers.Algorithms
{
    /// <summary>
    /// 提供客户编码作为单据编号编码段的实体
    /// </summary>
    public interface ICusomterCodeSegment
    {
        /// <summary>
        /// 客户编码
        /// </summary>
        string GetCustomerCode();
    }
}
