using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;

namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 产线历史记录表实体
    /// </summary>
    [Label("产线历史状态记录表"), DisplayMember(nameof(Id))]
    [Serializable]
    [RootEntity]
    public class LineStatusHisRecord : global::CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// <para>@en 机台ID</para> 
        /// <para>@cn 机台ID</para> 
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<LineStatusHisRecord>.RegisterRefId(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public double? MachineId
        {
            // Same nullable double reference id as the other scada records; a history row may have
            // no machine linked.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            // Writes through MachineIdProperty, which the Machine reference below is registered
            // against, so both stay in step.
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台ID</para> + 
        /// <para>@cn 机台ID</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> MachineProperty = P<LineStatusHisRecord>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public Resources.WipResources.WipResource Machine
        {
            // Loads the WipResource named by MachineId; with a null id there is no machine to
            // load.
            get { return this.GetRefEntity(MachineProperty); }
            // Setting the entity updates MachineId through the shared id property.
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台编号</para> + 
        /// <para>@cn 机台编号</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineCodeProperty = P<LineStatusHisRecord>.Register(e => e.MachineCode);
        /// <summary>
        /// <para>@en 机台编号</para>
        /// <para>@cn 机台编号</para>
        /// </summary>
        public string MachineCode { get { return GetProperty(MachineCodeProperty); } set { SetProperty(MachineCodeProperty, value); } }

        /// <summary>
        /// <para>@en 机台名称</para> + 
        /// <para>@cn 机台名称</para> + 
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameProperty = P<LineStatusHisRecord>.Register(e => e.MachineName);
        /// <summary>
        /// <para>@en 机台名称</para>
        /// <para>@cn 机台名称</para>
        /// </summary>
        public string MachineName { get { return GetProperty(MachineNameProperty); } set { SetProperty(MachineNameProperty, value); } }

        /// <summary>
        /// <para>@en 采集点位</para> + 
        /// <para>@cn 采集点位</para> + 
        /// </summary>
        [Label("采集点位")]
        public static readonly Property<string> DataCollectPointProperty = P<LineStatusHisRecord>.Register(e => e.DataCollectPoint);
        /// <summary>
        /// <para>@en 采集点位</para>
        /// <para>@cn 采集点位</para>
        /// </summary>
        public string DataCollectPoint { get { return GetProperty(DataCollectPointProperty); } set { SetProperty(DataCollectPointProperty, value); } }

        /// <summary>
        /// <para>@en 采集表名</para> + 
        /// <para>@cn 采集表名</para> + 
        /// </summary>
        [Label("数采表名")]
        public static readonly Property<string> ScadaTableNameProperty = P<LineStatusHisRecord>.Register(e => e.ScadaTableName);
        /// <summary>
        /// <para>@en 采集表名</para>
        /// <para>@cn 采集表名</para>
        /// </summary>
        public string ScadaTableName { get { return GetProperty(ScadaTableNameProperty); } set { SetProperty(ScadaTableNameProperty, value); } }

        /// <summary>
        /// <para>@en 运行时长</para> + 
        /// <para>@cn 运行时长</para> + 
        /// </summary>
        [Label("运行时长")]
        public static readonly Property<decimal> WorkingTimeProperty = P<LineStatusHisRecord>.Register(e => e.WorkingTime);
        /// <summary>
        /// <para>@en 运行时长</para>
        /// <para>@cn 运行时长</para>
        /// </summary>
        public decimal WorkingTime { get { return GetProperty(WorkingTimeProperty); } set { SetProperty(WorkingTimeProperty, value); } }

        /// <summary>
        /// <para>@en 停机生产</para> + 
        /// <para>@cn 停机生产</para> + 
        /// </summary>
        [Label("停机生产")]
        public static readonly Property<decimal> StopTimeProperty = P<LineStatusHisRecord>.Register(e => e.StopTime);
        /// <summary>
        /// <para>@en 停机生产</para>
        /// <para>@cn 停机生产</para>
        /// </summary>
        public decimal StopTime { get { return GetProperty(StopTimeProperty); } set { SetProperty(StopTimeProperty, value); } }

        /// <summary>
        /// <para>@en 离线生产</para> + 
        /// <para>@cn 离线生产</para> + 
        /// </summary>
        [Label("离线生产")]
        public static readonly Property<decimal> OfflineTimeProperty = P<LineStatusHisRecord>.Register(e => e.OfflineTime);
        /// <summary>
        /// <para>@en 离线生产</para>
        /// <para>@cn 离线生产</para>
        /// </summary>
        public decimal OfflineTime { get { return GetProperty(OfflineTimeProperty); } set { SetProperty(OfflineTimeProperty, value); } }

        /// <summary>
        /// <para>@en 开始时间</para> + 
        /// <para>@cn 开始时间</para> + 
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<LineStatusHisRecord>.Register(e => e.BeginTime);
        /// <summary>
        /// <para>@en 开始时间</para>
        /// <para>@cn 开始时间</para>
        /// </summary>
        public DateTime BeginTime { get { return GetProperty(BeginTimeProperty); } set { SetProperty(BeginTimeProperty, value); } }

        /// <summary>
        /// <para>@en 结束时间</para> + 
        /// <para>@cn 结束时间</para> + 
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<LineStatusHisRecord>.Register(e => e.EndTime);
        /// <summary>
        /// <para>@en 结束时间</para>
        /// <para>@cn 结束时间</para>
        /// </summary>
        public DateTime EndTime { get { return GetProperty(EndTimeProperty); } set { SetProperty(EndTimeProperty, value); } }

        /// <summary>
        /// <para>@en 采集时间</para> + 
        /// <para>@cn 采集时间</para> + 
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateTime> CollectDateProperty = P<LineStatusHisRecord>.Register(e => e.CollectDate);
        /// <summary>
        /// <para>@en 采集时间</para>
        /// <para>@cn 采集时间</para>
        /// </summary>
        public DateTime CollectDate { get { return GetProperty(CollectDateProperty); } set { SetProperty(CollectDateProperty, value); } }

        /// <summary>
        /// <para>@en 班次日期</para> + 
        /// <para>@cn 班次日期</para> + 
        /// </summary>
        [Label("班次日期")]
        public static readonly Property<DateTime> ShiftDateProperty = P<LineStatusHisRecord>.Register(e => e.ShiftDate);
        /// <summary>
        /// <para>@en 班次日期</para>
        /// <para>@cn 班次日期</para>
        /// </summary>
        public DateTime ShiftDate { get { return GetProperty(ShiftDateProperty); } set { SetProperty(ShiftDateProperty, value); } }
    }

    /// <summary>
    /// Maps LineStatusHisRecord to LINE_HIS_STA_REC. WorkingTime, StopTime and OfflineTime are
    /// separate decimal columns; nothing in this code ties their sum to the span from BeginTime to
    /// EndTime, so any such rule has to be kept by whoever writes the rows.
    /// </summary>
    class LineStatusHisRecordConfig : EntityConfig<LineStatusHisRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties means adding or removing a registered property changes the expected
            // columns of LINE_HIS_STA_REC, so the table must change with it.
            Meta.MapTable("LINE_HIS_STA_REC").MapAllProperties();
            // Phantoms are enabled, as in the other scada record configs, so delete handling
            // matches across the set.
            Meta.EnablePhantoms();
        }
    }

}
