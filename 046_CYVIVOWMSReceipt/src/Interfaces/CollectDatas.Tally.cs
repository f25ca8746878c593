namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 码盘理货提交（收货后）：是否默认送MES、操作员
    /// </summary>
    public partial class DiskSubmmitBase
    {
        /// <summary>
        /// 收货默认送MES
        /// </summary>
        public bool AsnCollectDefaultToMes { get; set; }
        /// <summary>
        /// 操作员工号
        /// </summary>
        public string OperatorNo { get; set; }
        /// <summary>
        /// 操作员工Id（其理货任务）
        /// </summary>
        public double? EmployeeId { get; set; }
    }
}
