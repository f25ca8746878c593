using CYVIVO.MES.SingleLabels;
using System;
using System.Runtime.Serialization;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 工单不匹配异常类。
    /// </summary>
    [Serializable]
    public class WorkOrderNotMatchException : PlatformException
    {
        /// <summary>
        /// 默认构造方法
        /// </summary>
        public WorkOrderNotMatchException() { }
        /// <summary>
        /// 默认构造方法
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="type">扣料源类型</param>
        public WorkOrderNotMatchException(string message, double workOrderId, LoadItemSourceType type) : base(message)
        {
            // Data.Add throws if the key already exists; these keys are added only once per
            // instance here. Handlers read the work order id and source type from Data.
            Data.Add("WorkOrderId", workOrderId);
            // The source type is stored alongside the work order so a handler can tell which kind
            // of deduction source failed to match.
            Data.Add("LoadItemSourceType", type);
        }
        /// <summary>
        /// 带反序列化参数的构造方法
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected WorkOrderNotMatchException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
