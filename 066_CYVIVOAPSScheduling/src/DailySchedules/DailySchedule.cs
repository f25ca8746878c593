/*
 * Defines the daily production progress entity: each row records a production date, a quantity, a
 * standard time per unit, consumed hours and a data source, and links to a process tech order, a
 * plan task, a work center and a shift. Each link is a pair of static registrations: an id
 * property, and a reference property registered against that id property, so the id and the loaded
 * entity describe one link. ResourceName is a read-only view value taken from the linked work
 * center. DailyScheduleConfig maps the entity's properties onto the APS_DAILY_SCHEDULE table.
 */
using System;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Scheduling.DailySchedules
{
    /// <summary>
    ///     生产日进度
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产日进度")]
    public class DailySchedule : DataEntity
    {
        #region 标准工时(s/单位)
        /// <summary>
        ///     标准工时(s/单位)
        /// </summary>
        [Label("标准工时(s/单位)")]
        public static readonly Property<decimal> SamProperty = P<DailySchedule>.Register(e => e.Sam);

        /// <summary>
        ///     标准工时(s/单位)
        /// </summary>
        public decimal Sam
        {
            // Values live in the framework property store keyed by the static SamProperty rather
            // than in a backing field, and every plain property below uses the same get/set
            // pattern.
            get { return GetProperty(SamProperty); }
            set { SetProperty(SamProperty, value); }
        }
        #endregion

        #region 生产日期
        /// <summary>
        ///     生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime> ProductionDateProperty = P<DailySchedule>.Register(e => e.ProductionDate);

        /// <summary>
        ///     生产日期
        /// </summary>
        public DateTime ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }
        #endregion

        #region 数量
        /// <summary>
        ///     数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DailySchedule>.Register(e => e.Qty);

        /// <summary>
        ///     数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        #endregion

        #region 消耗工时
        /// <summary>
        ///     消耗工时
        /// </summary>
        [Label("消耗工时")]
        public static readonly Property<decimal> CostHourProperty = P<DailySchedule>.Register(e => e.CostHour);

        /// <summary>
        ///     消耗工时
        /// </summary>
        public decimal CostHour
        {
            get { return GetProperty(CostHourProperty); }
            set { SetProperty(CostHourProperty, value); }
        }
        #endregion


        #region 工艺流程单ID
        /// <summary>
        ///     工艺流程单属性(只读)
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty =
            P<DailySchedule>.RegisterRefId(t => t.ProcessTechOrderId, ReferenceType.Normal);

        /// <summary>
        ///     工艺流程单Id
        /// </summary>
        public double ProcessTechOrderId
        {
            // The cast fixes this reference's id as a double, unlike PlanTaskId, whose id is a
            // string.
            get { return (double)GetRefId(ProcessTechOrderIdProperty); }
            set { SetRefId(ProcessTechOrderIdProperty, value); }
        }
        #endregion
        #region 工艺流程单
        /// <summary>
        ///     工艺流程单属性(只读)
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty =
            P<DailySchedule>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);

        /// <summary>
        ///     工艺流程单
        /// </summary>
        public ProcessTechOrder ProcessTechOrder
        {
            // ProcessTechOrderProperty was registered with ProcessTechOrderIdProperty, so this
            // entity and ProcessTechOrderId refer to the same stored link.
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }
        #endregion

        #region 计划任务ID
        /// <summary>
        ///     计划任务属性(只读)
        /// </summary>
        public static readonly IRefIdProperty PlanTaskIdProperty =
            P<DailySchedule>.RegisterRefId(t => t.PlanTaskId, ReferenceType.Normal);

        /// <summary>
        ///     计划任务Id
        /// </summary>
        public string PlanTaskId
        {
            // Plan task ids are strings, while the order, work center and shift references here
            // use double ids, so code copying ids between these properties has to convert.
            get { return (string)GetRefId(PlanTaskIdProperty); }
            set { SetRefId(PlanTaskIdProperty, value); }
        }
        #endregion
        #region 计划任务
        /// <summary>
        ///     计划任务属性(只读)
        /// </summary>
        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty =
            P<DailySchedule>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);

        /// <summary>
        ///     计划任务
        /// </summary>
        public PlanTask PlanTask
        {
            // Backed by PlanTaskIdProperty through the RegisterRef call above, so it resolves the
            // task named by PlanTaskId.
            get { return GetRefEntity(PlanTaskProperty); }
            set { SetRefEntity(PlanTaskProperty, value); }
        }
        #endregion

        #region 工作中心ID
        /// <summary>
        ///     工作中心属性(只读)
        /// </summary>
        public static readonly IRefIdProperty WipResourceIdProperty =
            P<DailySchedule>.RegisterRefId(t => t.WipResourceId, ReferenceType.Normal);

        /// <summary>
        ///     工作中心Id
        /// </summary>
        public double WipResourceId
        {
            // Work center id, cast to double like the order and shift ids.
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }
        #endregion
        #region 工作中心
        /// <summary>
        ///     工作中心属性(只读)
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty =
            P<DailySchedule>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        ///     工作中心
        /// </summary>
        public WipResource WipResource
        {
            // ResourceName below is derived from this reference, so it follows whichever work
            // center is linked here.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }
        #endregion

        #region 资源名称
        /// <summary>
        ///     资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty =
            P<DailySchedule>.RegisterView(e => e.ResourceName, p => p.WipResource.Name);

        /// <summary>
        ///     资源名称
        /// </summary>
        public string ResourceName
        {
            // There is no setter: RegisterView fills this value from p.WipResource.Name, so it
            // only changes through the linked work center.
            get { return GetProperty(ResourceNameProperty); }
        }

        #endregion

        #region 班次
        /// <summary>
        ///     班次
        /// </summary>
        [Label("班次")]
        public static readonly IRefIdProperty ShiftIdProperty =
            P<DailySchedule>.RegisterRefId(t => t.ShiftId, ReferenceType.Normal);
        /// <summary>
        ///      班次ID
        /// </summary>
        public double ShiftId
        {
            // The 班次 label sits on this id registration, while ShiftProperty below carries no
            // label attribute.
            get { return (double)GetRefId(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }
        #endregion
        #region 班次
        /// <summary>
        ///    班次实体
        /// </summary>
        public static readonly RefEntityProperty<Shift> ShiftProperty =
            P<DailySchedule>.RegisterRef(e => e.Shift, ShiftIdProperty);
        /// <summary>
        ///     班次
        /// </summary>
        public Shift Shift
        {
            // ShiftProperty was registered with ShiftIdProperty, so this entity and ShiftId
            // describe the same link.
            get { return GetRefEntity(ShiftProperty); }
            set { SetRefEntity(ShiftProperty, value); }
        }
        #endregion

        #region 数据来源
        /// <summary>
        ///     数据来源
        /// </summary>
        [Label("数据来源")]
        public static readonly Property<SourceType> DataSourceProperty = P<DailySchedule>.Register(e => e.DataSource);

        /// <summary>
        ///     数据来源
        /// </summary>
        public SourceType DataSource
        {
            // Typed as the SourceType enum, so only that enum's values can be stored.
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }
        #endregion
    }

    /// <summary>
    ///     生产日进度实体元模型配置
    /// </summary>
    internal class DailyScheduleConfig : EntityConfig<DailySchedule>
    {
        /// <summary>
        /// Override of the EntityConfig hook that describes how DailySchedule is stored.
        /// </summary>
        protected override void ConfigMeta()
        {
            // A single chained call maps the entity's registered properties onto columns of
            // APS_DAILY_SCHEDULE.
            Meta.MapTable("APS_DAILY_SCHEDULE").MapAllProperties();

            Meta.DisablePhantoms();
        }
    }
}
