using System;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 工单DTO
    /// </summary>
    [Serializable]
    public class DataTraceWorkOrderDto
    {
        /// <summary>
        /// 工单id
        /// </summary>
        public double Id { set; get; }

        /// <summary>
        /// 工单编码
        /// </summary>
        public string No { set; get; }

        /// <summary>
        /// 工单类型
        /// </summary>
        public int? OrderType { set; get; }
    }
}
