/*
 * Defines the stored header of one MRP calculation run, mapped to APS_MRP_LOG. It records when the
 * run happened, the plan type and plan name it used, the calculation cut-off, a remark and the
 * total run time. Each header owns a list of MrpAssignLogDetail rows, which MrpAssignLogHandle
 * adds one by one as the run passes through its stages. MrpAssignLogCriteria is registered as the
 * header's condition query, so list screens can filter headers by time and name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignLogs.Services;

namespace CYVIVO.APS.Kitting.MrpAssignLogs
{
    [RootEntity]
    [ConditionQueryType(typeof(MrpAssignLogCriteria))]
    [Serializable]
    [Label("MRP计划日志")]
    public class MrpAssignLog : DataEntity
    {
        [Label("展算时间")]
        public static readonly Property<DateTime> AssignTimeProperty = P<MrpAssignLog>.Register(e => e.AssignTime);
        public DateTime AssignTime
        {
            get { return GetProperty(AssignTimeProperty); }
            set { SetProperty(AssignTimeProperty, value); }
        }

        [Label("方案类型")]
        public static readonly Property<string> ProjectTypeProperty = P<MrpAssignLog>.Register(e => e.ProjectType);
        public string ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { SetProperty(ProjectTypeProperty, value); }
        }

        [Label("MRP方案名称")]
        public static readonly Property<string> AssignNameProperty = P<MrpAssignLog>.Register(e => e.AssignName);
        public string AssignName
        {
            get { return GetProperty(AssignNameProperty); }
            set { SetProperty(AssignNameProperty, value); }
        }

        /// <summary>
        /// Unlike AssignTime, the cut-off is held as a string, and the criteria query offers no
        /// filter on it.
        /// </summary>
        [Label("MRP计算截止日期")]
        public static readonly Property<string> AssignEndTimeProperty = P<MrpAssignLog>.Register(e => e.AssignEndTime);
        public string AssignEndTime
        {
            get { return GetProperty(AssignEndTimeProperty); }
            set { SetProperty(AssignEndTimeProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<MrpAssignLog>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Stored as a decimal. Each detail row separately records its own step duration as a
        /// double in seconds, and no code here derives either value from the other.
        /// </summary>
        [Label("展算时长")]
        public static readonly Property<decimal> AssignDurationProperty = P<MrpAssignLog>.Register(e => e.AssignDuration);
        public decimal AssignDuration
        {
            get { return GetProperty(AssignDurationProperty); }
            set { SetProperty(AssignDurationProperty, value); }
        }

        public static readonly ListProperty<EntityList<MrpAssignLogDetail>> MrpAssignLogDetailListProperty = P<MrpAssignLog>.RegisterList(e => e.MrpAssignLogDetailList);
        /// <summary>
        /// Loaded lazily through GetLazyList on first read. Detail rows are tied back to this
        /// header by their MrpAssignLogId reference.
        /// </summary>
        public EntityList<MrpAssignLogDetail> MrpAssignLogDetailList
        {
            get { return GetLazyList(MrpAssignLogDetailListProperty); }
        }
    }

    class MrpAssignLogConfig : EntityConfig<MrpAssignLog>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of APS_MRP_LOG with no exclusions,
            // unlike the detail configuration, which leaves LogType unmapped.
            this.Meta.MapTable("APS_MRP_LOG").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
