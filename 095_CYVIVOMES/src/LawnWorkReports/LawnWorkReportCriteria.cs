/*
 * Holds the filter values for a lawn work report query (notice number, process, production shift,
 * production machine, work group, and creation and posting date ranges) as managed properties
 * registered through P<LawnWorkReportCriteria>. Each reference filter has two parts: a nullable
 * Double id property, and an entity property registered against that same id property. Fetch hands
 * the whole criteria object to LawnWorkReportController.GetList, which builds the resulting list.
 * The class is marked Serializable and QueryEntity.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using System;
using System.Collections.Concurrent;
using CYVIVO.Tech.Processs;
using CYVIVO.ZENNOTIA.BaseData.Enums;


namespace CYVIVO.MES.LawnWorkReports
{
    /// <summary>
    ///草坪使用查询条件
    /// </summary>
    [Serializable, QueryEntity]
    public class LawnWorkReportCriteria : Criteria
    {
        /// <summary>
        ///通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<LawnWorkReportCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// A plain string filter stored through ProductionNoteNoProperty. Unlike the reference
        /// filters below, it has no linked entity property.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<LawnWorkReportCriteria>.RegisterRefId<Double>(e => e.ProcessId);
        /// <summary>
        /// 工序Id
        /// </summary>
        public Double? ProcessId
        {
            // Returns a nullable Double, so an unset process reads as null rather than zero.
            // ProcessProperty is registered against this same id property, so the id and the
            // Process entity describe one reference.
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<LawnWorkReportCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            // Reads through ProcessProperty, which RegisterRef tied to ProcessIdProperty, so this
            // is the entity form of ProcessId.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        ///生产班次
        /// </summary>
        [Label("生产班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<LawnWorkReportCriteria>.Register(e => e.Shift);
        /// <summary>
        /// A nullable WorkShift, so a criteria with no shift chosen holds null rather than any
        /// member of the enum.
        /// </summary>
        public WorkShift? Shift
        {
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 生产机台
        /// </summary>
        [Label("生产机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<LawnWorkReportCriteria>.RegisterRefId<Double>(e => e.WipResourceId);
        /// <summary>
        /// 生产机台Id
        /// </summary>
        public Double? WipResourceId
        {
            // Uses the same nullable id and entity pairing as the process filter, here for the
            // production machine, a WipResource.
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        /// <summary>
        /// 生产机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<LawnWorkReportCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        /// 生产机台
        /// </summary>
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        ///创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<LawnWorkReportCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// A DateRange for the creation time. LogTime below is a separate DateRange for the posting
        /// date, so the two ranges are set independently of each other.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        ///过账日期
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateRange> LogTimeProperty = P<LawnWorkReportCriteria>.Register(e => e.LogTime);
        public DateRange LogTime
        {
            get { return GetProperty(LogTimeProperty); }
            set { SetProperty(LogTimeProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<LawnWorkReportCriteria>.RegisterRefId<Double>(e => e.WorkGroupId);
        /// <summary>
        /// 班组Id
        /// </summary>
        public Double? WorkGroupId
        {
            // Uses the same nullable id pairing as the other references, linked through
            // WorkGroupProperty to the WorkGroup entity.
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<LawnWorkReportCriteria>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }



        /// <summary>
        /// Overrides Criteria.Fetch. It resolves LawnWorkReportController from AppRuntime.Service
        /// on each call and passes this object itself to GetList. Every filter value above
        /// therefore reaches the controller, and the returned EntityList is whatever GetList builds
        /// from them.
        /// </summary>
        protected override EntityList Fetch()
        {           
            return AppRuntime.Service.Resolve<LawnWorkReportController>().GetList(this);
        }
    }

}
