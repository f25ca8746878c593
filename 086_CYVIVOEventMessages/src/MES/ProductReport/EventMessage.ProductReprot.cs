/*
 * Declares IWoReporting for saving reports and reading reported quantities, with the internal
 * DefaultWoReporting as its Service fallback. The default saves nothing: CreateReporting returns
 * null instead of a new id, every quantity query returns 0, and GetReported returns an empty list.
 * A caller that subtracts the reported quantity from the planned quantity therefore sees the whole
 * plan as open, for example 100 - 0 = 100.
 */
using CYVIVO.Services;
using CYVIVO.EventMessages.MES.ProductReport.Models;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.ProductReport
{
    [Service(FallbackType = typeof(DefaultWoReporting))]
    public interface IWoReporting
    {
        /// <summary>
        /// 更新派工单完成数量（线边仓,丝条包装工序）
        /// </summary>
        void UpdateDispatchTask(ZennotiaDispatchTaskData zennotiaDispatchTaskData);

        /// <summary>
        /// 保存报工（包含事务）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        double? CreateReporting(WoReportingModel model);

        /// <summary>
        /// 获取已报孔量
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        decimal GetReportedQty(WoReportingModel model);

        /// <summary>
        /// 获取已修剪报工数量和
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        decimal GetReportedSum(WoReportingModel model);
        /// <summary>
        /// 获取超市线清理报废量总和
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        decimal GetSupGrassScraReportSum(WoReportingModel model);
        /// <summary>
        /// 获取超市线清理工序良品报工量总和
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        decimal GetSupGrassFinishReportSum(WoReportingModel model);
        /// <summary>
        /// 针对前工序返回数量
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        decimal UpDispatch(WoReportingModel model);

        /// <summary>
        /// 获取工单的实报数量
        /// </summary>
        /// <param name="workOrderIds"></param>
        /// <returns></returns>
        List<WoReportedModel> GetReported(List<double?> workOrderIds);
    }

    /// <summary>
    /// Internal, so code outside this assembly reaches it only through IWoReporting.
    /// </summary>
    internal class DefaultWoReporting : IWoReporting
    {
        public List<WoReportedModel> GetReported(List<double?> workOrderIds)
        {
            // Returns a new empty list on each call, whatever ids are passed, including a null
            // list.
            return new List<WoReportedModel>();
        }
        public double? CreateReporting(WoReportingModel model)
        {
            // Returns null instead of a record id, so callers must check HasValue before using the
            // result.
            return null;
        }

        public decimal GetReportedQty(WoReportingModel model)
        {
            return 0;
        }

        public decimal GetReportedSum(WoReportingModel model)
        {
            return 0;
        }

        public decimal GetSupGrassFinishReportSum(WoReportingModel model)
        {
            return 0;
        }

        public decimal GetSupGrassScraReportSum(WoReportingModel model)
        {
            return 0;
        }

        /// <summary>
        /// 更新派工单完成数量（线边仓,丝条包装工序）
        /// </summary>
        /// <param name="zennotiaDispatchTaskData"></param>
        public void UpdateDispatchTask(ZennotiaDispatchTaskData zennotiaDispatchTaskData)
        {
        }

        /// <summary>
        /// Like the sum queries above, returns 0 for any model without reading it.
        /// </summary>
        public decimal UpDispatch(WoReportingModel model)
        {
            return 0;
        }
    }
}
