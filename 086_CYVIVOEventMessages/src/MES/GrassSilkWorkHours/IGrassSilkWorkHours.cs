using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.EventMessages.MES.GrassSilkWorkHours;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Services;
using System;

namespace CYVIVO.EventMessages.MES.GrassSilkWorkHours
{
    /// <summary>
    /// 热熔&amp;多针毛丝产出工时接口
    /// </summary>
    [Service(FallbackType = typeof(DefalitIGrassSilkWorkHoursInterface))]
    public interface IGrassSilkWorkHours
    {
        /// <summary>
        /// Takes the remote ASN number of a by-product and updates the WMS ASN from it.
        /// </summary>
        void UpdateWMSAsnFromByProduct(RemoteAsnNo wmsAsn);

        /// <summary>
        /// 返回毛丝热熔当班产出工时（和余料检验金额以及余料检验数量）
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="dateTime"></param>
        /// <param name="workShift"></param>
        /// <param name="workGroupName"></param>
        /// <returns></returns>
        decimal? GetGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift, string workGroupName);

        /// <summary>
        /// 返回毛丝裁切当班产出工时
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="dateTime"></param>
        /// <param name="workShift"></param>
        /// <returns></returns>
        decimal? GetShGrassSilkHourRirectWorking(double processId, DateTime dateTime, WorkShift workShift);

        /// <summary>
        /// Unlike the methods above, the work group is passed as a double id, not as a name, even
        /// though the parameter is called workGroupName.
        /// </summary>
        decimal? GetReportHours(double processId, DateTime dateTime, double workGroupName);
    }
}
