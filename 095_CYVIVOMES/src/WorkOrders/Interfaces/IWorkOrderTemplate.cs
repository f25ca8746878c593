using System;
using CYVIVO.Core.Items;

namespace CYVIVO.MES.WorkOrders.Interfaces
{
    /// <summary>
    /// 工单模板（标签与装箱单打印模板）
    /// </summary>
    public interface IWorkOrderTemplate
    {
        /// <summary>
        /// 获取工单模板
        /// </summary>
        /// <param name="productId">生产物料的ID</param>
        /// <param name="customerId">客户ID（客户专门模板）</param>
        LabelPrintTemplate GetWorkOrderTemplate(Double productId, Double? customerId);
    }
}
