using CYVIVO.Services;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 追溯系统工单接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultDataTraceWorkOrder))]
    public interface IDataTraceWorkOrder
    {
        /// <summary>
        /// 获取工单信息
        /// </summary>
        /// <returns></returns>
        DataTraceWorkOrderDto GetDataTraceWorkOrder(double id);

        /// <summary>
        /// 替换条码
        /// </summary>
        /// <returns></returns>
        bool BarcodeReplace(string oldCode, string newCode, double workOrderId);
    }
}
