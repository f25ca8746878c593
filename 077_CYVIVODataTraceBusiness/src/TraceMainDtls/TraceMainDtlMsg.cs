namespace CYVIVO.DataTrace.TraceMainDtls
{
    /// <summary>
    /// 追溯明细同步消息：某追溯主数据下某类单据已创建/已完成
    /// </summary>
    public class TraceMainDtlMsg
    {
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        public double TraceMainDataId { get; set; }

        /// <summary>
        /// 单据实体类型（全名）
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinish { get; set; }
    }
}
