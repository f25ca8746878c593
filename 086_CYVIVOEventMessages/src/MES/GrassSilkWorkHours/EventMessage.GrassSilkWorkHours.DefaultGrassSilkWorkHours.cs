/*
 * Supplies the internal Service fallback for IGrassSilkWorkHours: every hour query returns zero,
 * and the WMS ASN update does nothing.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.EventMessages.Receipt;
using System;

namespace CYVIVO.EventMessages.MES.GrassSilkWorkHours
{
    internal class DefalitIGrassSilkWorkHoursInterface : IGrassSilkWorkHours
    {
        public decimal? GetGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift, string workGroupName)
        {
            // new decimal() is 0m, so the nullable result holds 0 and is never null; HasValue is
            // true for callers.
            return new decimal();
        }

        /// <summary>
        /// 获取草丝工时(记录工时)
        /// </summary>
        /// <param name="processId">工序Id</param>
        /// <param name="dateTime">时间</param>
        /// <param name="workGroupId">工作组Id</param>
        /// <returns></returns>
        public decimal? GetReportHours(double processId, DateTime dateTime, double workGroupId)
        {
            return new decimal();
        }

        public decimal? GetShGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift)
        {
            return new decimal();
        }

        public void UpdateWMSAsnFromByProduct(RemoteAsnNo wmsAsn)
        {
        }
    }
}
