/*
 * Defines the reporting-detail contract IReportingDetail, with DefaultReportingDetail as its
 * Service fallback, and the serializable WoReportDetailEvent it carries. Save methods take one
 * event or a list of events. Delete methods take detail ids, singly or in a list. The meter
 * methods take an asset code, a point, an InfType and a CallDirection.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.DispatchTasks
{

    [Service(FallbackType = typeof(DefaultReportingDetail))]
    public interface IReportingDetail
    {
        /// <summary>
        /// 业务逻辑- 报工
        /// </summary>
        /// <param name="woReportDetailEvent"></param>
        void SaveReportingDetailFromEnergyRecord(WoReportDetailEvent woReportDetailEvent);

        /// <summary>
        /// 获取电子表计当前读數
        /// </summary>
        /// <param name="assetCode">设备类型</param>
        /// <param name="point">参数</param>
        /// <param name="infType">类型</param>
        /// <param name="callDirection">方向</param>
        /// <returns></returns>
        decimal GetScadarEaltimeInfo(string assetCode, string point, InfType infType, CallDirection callDirection);

        /// <summary>
        /// 重置电子表计信息
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="point"></param>
        /// <param name="infType"></param>
        /// <param name="callDirection"></param>
        void ResetDeviceInfo(string assetCode, string point, InfType infType, CallDirection callDirection);

        /// <summary>
        /// 第一节点报工自动报工工时
        /// </summary>
        /// <param name="reportingDetailEvent"></param>
        void SaveWorkhour(WoReportDetailEvent reportingDetailEvent);

        /// <summary>
        /// 报工--批量保存报工事务
        /// </summary>
        /// <param name="woReportDetailEvent"></param>
        void SaveReportingDetails(List<WoReportDetailEvent> woReportDetailEventList);

        /// <summary>
        /// 删除报工明细，批量出现数量超报时取消提交报工
        /// </summary>
        /// <param name="lawnDetailIds"></param>
        void DeleteReportingDetails(List<double> lawnDetailIds);

        /// <summary>
        /// 删除报工明细，批量出现数量超报时取消提交报工(单一)
        /// </summary>
        /// <param name="lawnDetailIds"></param>
        void DeleteReportingDetail(double lawnDetailId);

        /// <summary>
        /// Takes a list of reporting detail ids; DefaultReportingDetail ignores them.
        /// </summary>
        void DeleteReportingDtlFromCancelSumbitWorkHour(List<double> reportingDetailIds);
    }


    /// <summary>
    /// The Serializable attribute lets runtime serializers that require it accept instances; every
    /// member is an auto-property.
    /// </summary>
    [Serializable]
    public class WoReportDetailEvent
    {
        public double ProductionNoteId { get; set; }
        public double WorkOrderId { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// Nullable, so an event may carry no shift; when unset the value is null.
        /// </summary>
        public WorkShift? Shift { get; set; }
        /// <summary>
        /// WorkingHours, MachineHours and RestingTime are nullable and start as null, while
        /// Electricity is a plain decimal that starts at 0.
        /// </summary>
        public decimal? WorkingHours { get; set; }
        public decimal? MachineHours { get; set; }
        public decimal Electricity { get; set; }
        public decimal? RestingTime { get; set; }
        /// <summary>
        /// Starts at 0 when not set.
        /// </summary>
        public Int32 PersonQty { get; set; }
        /// <summary>
        /// A DateTime left unset holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime RecordTime { get; set; }
        public double ProcessId { get; set; }
        /// <summary>
        /// ReportingQty and ScrappedQty are non-nullable decimals and stay 0 unless set.
        /// </summary>
        public decimal ReportingQty { get; set; }
        public decimal ScrappedQty { get; set; }
        /// <summary>
        /// WipResourceId, ItemLabelId and LawnWorkReportDetailId are nullable, so when unset they
        /// are null rather than 0.
        /// </summary>
        public double? WipResourceId { get; set; }
        public double? ItemLabelId { get; set; }
        public double? LawnWorkReportDetailId { get; set; }
        /// <summary>
        /// Nullable, so it is null when no inspection result is set.
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult { get; set; }
        /// <summary>
        /// 工作组Id
        /// </summary>
        public double? WorkGroupId { get; set; }

        /// <summary>
        /// 是否是超市线草丝第一节点
        /// </summary>
        public bool IsSupermarketGrassNote { get; set; }

        /// <summary>
        /// （超市线）本次记录工时的工单备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 工时Id(工时调整、工时确认中获取工时调整或提交工时相关的联动信息)
        /// </summary>
        public double AdhesiveWorkHourId { get; set; }

        /// <summary>
        /// 是否是工时调整、工时确认
        /// </summary>
        public bool IsAdhesiveWorkHour { get; set; }
    }
}
