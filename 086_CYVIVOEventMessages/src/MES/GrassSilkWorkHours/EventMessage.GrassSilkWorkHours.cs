using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Services;
using CYVIVO.EventMessages.Receipt;
using System;

namespace CYVIVO.EventMessages.MES.GrassSilkWorkHours
{
    /// <summary>
    /// The fallback returns a zero value (not null) for each hours query.
    /// </summary>
    [Service(FallbackType = typeof(DefalitIGrassSilkWorkHoursInterface))]
    public interface IGrassSilkWorkHours
    {

        /// <summary>
        /// 更新推送WMSasn(只更新假asn)
        /// </summary>
        /// <param name="wmsAsn"></param>
        void UpdateWMSAsnFromByProduct(RemoteAsnNo wmsAsn);

        /// <summary>
        /// 获取草丝工时（报工工时）
        /// </summary>
        /// <param name="processId">工序Id</param>
        /// <param name="dateTime">日期</param>
        /// <param name="workShift">班次</param>
        /// <param name="workGroupName">班组名称</param>
        /// <returns>草丝工时</returns>
        decimal? GetGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift, String workGroupName);

        /// <summary>
        /// 超市草丝工时计算(报工工时)
        /// </summary>
        /// <param name="processId">工序</param>
        /// <param name="dateTime">日期</param>
        /// <param name="workShift">班次</param>
        /// <returns></returns>
        decimal? GetShGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift);
        /// <summary>
        /// 获取草丝工时(记录工时)
        /// </summary>
        /// <param name="processId">工序</param>
        /// <param name="dateTime">时间</param>
        /// <param name="workGroupId">工作组Id</param>
        /// <returns></returns>
        decimal? GetReportHours(double processId, DateTime dateTime, double workGroupId);
    }
}
