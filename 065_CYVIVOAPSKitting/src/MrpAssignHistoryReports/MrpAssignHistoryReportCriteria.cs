/*
 * Query object for historical MRP reports. It holds a version number, plan code and name, a date
 * range for the assignment time, an optional project type and an optional employee. Fetch hands
 * the whole criteria object to HistoryReportService.QueryDatas and returns its EntityList. None of
 * the filters are applied in this class; the service applies them.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// amrp查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("amrp查询条件")]
    public class MrpAssignHistoryReportCriteria : Criteria
    {
        #region 基础属性
        /// <summary>
        /// 版本号
        /// </summary>
        [Label("版本号")]
        public static readonly Property<string> VersionNoProperty = P<MrpAssignHistoryReportCriteria>.Register(e => e.VersionNo);
        public string VersionNo
        {
            get { return GetProperty(VersionNoProperty); }
            set { this.SetProperty(VersionNoProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("MRP方案编码")]
        public static readonly Property<string> MrpCodeProperty = P<MrpAssignHistoryReportCriteria>.Register(e => e.MrpCode);
        /// <summary>
        /// MrpCode and MrpName have no counterpart property on MrpAssignHistoryReport. Matching
        /// them is left to the service behind Fetch.
        /// </summary>
        public string MrpCode
        {
            get { return GetProperty(MrpCodeProperty); }
            set { this.SetProperty(MrpCodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("MRP方案名称")]
        public static readonly Property<string> MrpNameProperty = P<MrpAssignHistoryReportCriteria>.Register(e => e.MrpName);
        public string MrpName
        {
            get { return GetProperty(MrpNameProperty); }
            set { this.SetProperty(MrpNameProperty, value); }
        }

        /// <summary>
        /// 分配时间
        /// </summary>
        [Label("分配时间")]
        public static readonly Property<DateRange> AssignTimeProperty = P<MrpAssignHistoryReportCriteria>.Register(e => e.AssignTime);
        /// <summary>
        /// A DateRange here, while the report stores a single DateTime, so one criteria value
        /// covers a span of assignment times.
        /// </summary>
        public DateRange AssignTime
        {
            get { return GetProperty(AssignTimeProperty); }
            set { this.SetProperty(AssignTimeProperty, value); }
        }

        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType?> ProjectTypeProperty = P<MrpAssignHistoryReportCriteria>.Register(e => e.ProjectType);
        /// <summary>
        /// Nullable, so the criteria can hold no project type as well as a specific one.
        /// </summary>
        public ProjectType? ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }
        #endregion

        #region 引用属性

        /// <summary>
        /// 使用人
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty UserIdProperty = P<MrpAssignHistoryReportCriteria>.RegisterRefId(e => e.UserId, ReferenceType.Association);
        /// <summary>
        /// Nullable, read through GetRefNullableId and written through SetRefNullableId, so no
        /// employee can be chosen. The report's reference ids, by contrast, are non-nullable.
        /// </summary>
        public double? UserId
        {
            get { return (double?)GetRefNullableId(UserIdProperty); }
            set { SetRefNullableId(UserIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> UserProperty = P<MrpAssignHistoryReportCriteria>.RegisterRef(e => e.User, UserIdProperty);
        public Employee User
        {
            get { return GetRefEntity(UserProperty); }
            set { this.SetRefEntity(UserProperty, value); }
        }

        #endregion

        /// <summary>
        /// Resolves HistoryReportService from AppRuntime.Service on each call and passes this
        /// criteria object. The result comes entirely from QueryDatas.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<HistoryReportService>().QueryDatas(this);
        }
    }
}
