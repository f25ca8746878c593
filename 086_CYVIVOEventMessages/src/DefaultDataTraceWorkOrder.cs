/*
 * Fallback for IDataTraceWorkOrder: barcode replacement throws NotImplementedException instead of
 * returning true or false.
 */
using System;
using CYVIVO.Services;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// DataTraceWorkOrder默认实现
    /// </summary>
    public class DefaultDataTraceWorkOrder : IDataTraceWorkOrder
    {
        /// <summary>
        /// 替换条码
        /// </summary>
        public bool BarcodeReplace(string oldCode, string newCode, double workOrderId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取工单信息
        /// </summary>
        public DataTraceWorkOrderDto GetDataTraceWorkOrder(double id)
        {
            // Every id yields null, so callers have to handle a missing DataTraceWorkOrderDto.
            return null;
        }
    }
}
