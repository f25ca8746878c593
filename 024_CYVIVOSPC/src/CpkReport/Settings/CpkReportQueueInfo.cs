/*
 * Carries one CPK analysis request over the queue: the setting to analyse, an optional
 * organization and an optional identity id.
 */
using System;

namespace CYVIVO.SPC.CpkReport.Settings
{
    [Serializable]
    public class CpkReportQueueInfo
    {
        /// <summary>
        /// CpkReportSetting.Id
        /// </summary>
        public double CpkReportSettingId { get; set; }

        /// <summary>
        /// 组织信息
        /// </summary>
        public int? InvOrg { get; set; }

        public double? IdentityId { get; set; }
    }
}
