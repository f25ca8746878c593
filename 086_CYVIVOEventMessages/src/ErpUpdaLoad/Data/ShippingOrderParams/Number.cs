namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// ERP基础资料引用（按编码）
    /// </summary>
    public class Number
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string FNumber { get; set; }
    }

    /// <summary>
    /// ERP员工引用（按工号）
    /// </summary>
    public class StaffNumber
    {
        /// <summary>
        /// 员工工号
        /// </summary>
        public string FSTAFFNUMBER { get; set; }
    }
}
