namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 更改参数
    /// </summary>
    public class ChangParam
    {
        /// <summary>
        /// A single wrapper whose shape must match the nesting of the ERP change payload.
        /// </summary>
        public Param Parameter { get; set; }
    }

    /// <summary>
    /// 更改参数
    /// </summary>
    public class Param
    {
        /// <summary>
        /// 用于作业的登录账号
        /// </summary>
        public string OperationNumber { get; set; }

        /// <summary>
        /// 操作单Id
        /// </summary>
        public ChangeEntryParam[] OperIdList { get; set; }
    }

    /// <summary>
    /// 更改单据体参数
    /// </summary>
    public class ChangeEntryParam
    {
        /// <summary>
        /// 操作日志id
        /// </summary>
        public string OperPkId { get; set; }
        /// <summary>
        /// FDetailId
        /// </summary>
        public string OperDetailId { get; set; }
    }
}
