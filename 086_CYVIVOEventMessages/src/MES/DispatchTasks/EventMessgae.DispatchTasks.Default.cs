/*
 * Holds no-op defaults: DefaultGenerateDispatchTask for dispatch-task generation, and
 * DefaultReportingDetail, the fallback of IReportingDetail, whose methods save, reset and delete
 * nothing.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.EventMessages.MES.DispatchTasks
{
    /// <summary>
    /// 默认接口实现-派工单
    /// </summary>
    public class DefaultGenerateDispatchTask : IGenerateDispatchTask
    {
        public void GenerateDispatchTask(double workerOrderId)
        {
        }

        public void UpdateDispatchTask(double workerOrderId, double processId)
        {
        }

        public void SilkUpdateDispatchTask(double workerOrderId, double processId)
        {
        }
    }

    /// <summary>
    /// 默认报工明细业务
    /// </summary>
    public class DefaultReportingDetail : IReportingDetail
    {
        public void SaveReportingDetailFromEnergyRecord(WoReportDetailEvent woReportDetailEvent)
        {
        }

        public decimal GetScadarEaltimeInfo(string assetCode, string point, InfType infType, CallDirection callDirection)
        {
            // Returns 0 for any asset, point, type and direction, so a difference between two
            // meter reads comes out as 0 - 0 = 0.
            return 0;
        }

        public void ResetDeviceInfo(string assetCode, string point, InfType infType, CallDirection callDirection)
        {
        }

        public void SaveWorkhour(WoReportDetailEvent reportingDetailEvent)
        {
        }

        public void SaveReportingDetails(System.Collections.Generic.List<WoReportDetailEvent> woReportDetailEventList)
        {
        }

        public void DeleteReportingDetails(System.Collections.Generic.List<double> lawnDetailIds)
        {
        }

        public void DeleteReportingDetail(double lawnDetailId)
        {
        }

        /// <summary>
        /// Deletes nothing, like the single-id and list delete methods above.
        /// </summary>
        public void DeleteReportingDtlFromCancelSumbitWorkHour(System.Collections.Generic.List<double> reportingDetailIds)
        {
        }
    }
}
