using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.DispatchTasks
{
    /// <summary>
    /// DefaultReportingDetail is the fallback when no other implementation of this contract is
    /// registered.
    /// </summary>
    [Service(FallbackType = typeof(DefaultReportingDetail))]
    public interface IReportingDetail
    {
        /// <summary>
        /// Both save methods take a single detail event; use SaveReportingDetails for a list.
        /// </summary>
        void SaveReportingDetailFromEnergyRecord(WoReportDetailEvent woReportDetailEvent);
        void SaveWorkhour(WoReportDetailEvent reportingDetailEvent);
        /// <summary>
        /// 获取SCADA运行累积時間资料
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="point"></param>
        /// <param name="infType">輸入值類型(累積時間Value/總數量Value/數值Value)</param>
        /// <param name="callDirection">传送与接收类型(讀SCADA/寫SCADA)</param>
        decimal GetScadarEaltimeInfo(string assetCode, string point, InfType infType, CallDirection callDirection);
        /// <summary>
        /// 重置SCADA运行累積時間資料
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="point"></param>
        /// <param name="infType">輸入值類型(累積時間Value/總數量Value/數值Value)</param>
        /// <param name="callDirection">传送与接收类型(讀SCADA/寫SCADA)</param>
        void ResetDeviceInfo(string assetCode, string point, InfType infType, CallDirection callDirection);

        /// <summary>
        /// Saves a list of detail events in one call instead of one call per event.
        /// </summary>
        void SaveReportingDetails(List<WoReportDetailEvent> woReportDetailEventList);

        /// <summary>
        /// 刪除汇报单明细
        /// </summary>
        void DeleteReportingDetails(List<double> lawnDetailIds);
        /// <summary>
        /// Single-id form of DeleteReportingDetails.
        /// </summary>
        void DeleteReportingDetail(double lawnDetailId);

        /// <summary>
        /// 通过工单取消提交工时时 删除汇报单上的工时
        /// </summary>
        /// <param name="reportingDetailIds"></param>
        void DeleteReportingDtlFromCancelSumbitWorkHour(List<double> reportingDetailIds);
    }
}
