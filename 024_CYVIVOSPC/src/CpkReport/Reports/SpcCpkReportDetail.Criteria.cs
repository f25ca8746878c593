/*
 * Describes the filter for the detail list: an optional setting id with a matching reference
 * property. When the framework fetches this criteria, Fetch resolves the report controller from
 * the service container and hands this object over. The controller and DAO then read
 * CpkReportSettingId and PagingInfo from it.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.SPC.CpkReport.Reports;
using CYVIVO.Log;
using CYVIVO.Domain;

namespace CYVIVO.SPC.CpkReport.Reports
{
    [Serializable]
    [QueryEntity]
    [Label("CPK报表明细查询实体")]
    public class SpcCpkReportDetailCriteria : Criteria
    {
        /// <summary>
        /// Cpk报表Id
        /// </summary>
        [Label("报表设置")]
        public static readonly IRefIdProperty CpkReportSettingIdProperty = P<SpcCpkReportDetailCriteria>.RegisterRefId(e => e.CpkReportSettingId);
        /// <summary>
        /// Null means no filter, and the DAO then returns the details of every report.
        /// </summary>
        public double? CpkReportSettingId
        {
            get { return (double?)GetRefNullableId(CpkReportSettingIdProperty); }
            set { SetRefNullableId(CpkReportSettingIdProperty, value); }
        }

        /// <summary>
        /// 参考实体 - Cpk报表
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.SPC.CpkReport.Settings.CpkReportSetting> CpkReportSettingProperty = P<SpcCpkReportDetailCriteria>.RegisterRef(e => e.CpkReportSetting, CpkReportSettingIdProperty);
        public CYVIVO.SPC.CpkReport.Settings.CpkReportSetting CpkReportSetting
        {
            get { return GetRefEntity(CpkReportSettingProperty); }
            set { SetRefEntity(CpkReportSettingProperty, value); }
        }

        /// <summary>
        /// Goes through the controller rather than calling the DAO directly, and returns the DAO's
        /// paged list as the untyped EntityList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SpcCpkReportController>().GetCpkReportDetailList(this);
        }
    }
}
