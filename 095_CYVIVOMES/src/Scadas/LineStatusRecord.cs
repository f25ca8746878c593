using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;

namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 产线状态记录表实体
    /// </summary>
    [Label("产线状态记录表"), DisplayMember(nameof(Id))]
    [Serializable]
    [RootEntity]
    public class LineStatusRecord : global::CYVIVO.Domain.DataEntity 
    {
        /// <summary>
        /// <para>@en 机台ID</para> 
        /// <para>@cn 机台ID</para> 
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<LineStatusRecord>.RegisterRefId(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public double? MachineId
        {
            // MachineId is a nullable double reference id; a status row may be stored without a
            // machine.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            // Shares MachineIdProperty with the Machine reference, so setting the id also changes
            // which machine Machine resolves.
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台ID</para> + 
        /// <para>@cn 机台ID</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> MachineProperty = P<LineStatusRecord>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public Resources.WipResources.WipResource Machine
        {
            // Resolves the machine through MachineIdProperty; a null id gives no machine.
            get { return this.GetRefEntity(MachineProperty); }
            // Assigning a machine entity writes its id into MachineId.
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台编号</para> + 
        /// <para>@cn 机台编号</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineCodeProperty = P<LineStatusRecord>.Register(e => e.MachineCode);
        /// <summary>
        /// <para>@en 机台编号</para>
        /// <para>@cn 机台编号</para>
        /// </summary>
        public string MachineCode {  get { return GetProperty(MachineCodeProperty);} set { SetProperty(MachineCodeProperty, value); } }

        /// <summary>
        /// <para>@en 机台名称</para> + 
        /// <para>@cn 机台名称</para> + 
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameProperty = P<LineStatusRecord>.Register(e => e.MachineName);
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
        public static readonly Property<string> DataCollectPointProperty = P<LineStatusRecord>.Register(e => e.DataCollectPoint);
        /// <summary>
        /// <para>@en 采集点位</para>
        /// <para>@cn 采集点位</para>
        /// </summary>
        public string DataCollectPoint {  get { return GetProperty(DataCollectPointProperty); } set { SetProperty(DataCollectPointProperty, value); } }

        /// <summary>
        /// <para>@en 采集表名</para> + 
        /// <para>@cn 采集表名</para> + 
        /// </summary>
        [Label("数采表名")]
        public static readonly Property<string> ScadaTableNameProperty = P<LineStatusRecord>.Register(e => e.ScadaTableName);
        /// <summary>
        /// <para>@en 采集表名</para>
        /// <para>@cn 采集表名</para>
        /// </summary>
        public string ScadaTableName { get { return GetProperty(ScadaTableNameProperty); } set { SetProperty(ScadaTableNameProperty, value); } }

        /// <summary>
        /// <para>@en 产线状态</para> + 
        /// <para>@cn 产线状态</para> + 
        /// </summary>
        [Label("产线状态")]
        public static readonly Property<LineStatus> LineStatusProperty = P<LineStatusRecord>.Register(e => e.LineStatus);
        /// <summary>
        /// <para>@en 产线状态</para>
        /// <para>@cn 产线状态</para>
        /// </summary>
        public LineStatus LineStatus { get { return GetProperty(LineStatusProperty); } set { SetProperty(LineStatusProperty, value); } }

        /// <summary>
        /// <para>@en 产线状态描述</para> + 
        /// <para>@cn 产线状态描述</para> + 
        /// </summary>
        [Label("产线状态描述")]
        public static readonly Property<string> LineStatusDescProperty = P<LineStatusRecord>.Register(e => e.LineStatusDesc);
        /// <summary>
        /// <para>@en 产线状态描述</para>
        /// <para>@cn 产线状态描述</para>
        /// </summary>
        public string LineStatusDesc { get { return GetProperty(LineStatusDescProperty); } set { SetProperty(LineStatusDescProperty, value); } }

        /// <summary>
        /// <para>@en 状态持续时长</para> + 
        /// <para>@cn 状态持续时长</para> + 
        /// </summary>
        [Label("状态持续时长")]
        public static readonly Property<decimal> DurationProperty = P<LineStatusRecord>.Register(e => e.Duration);
        /// <summary>
        /// <para>@en 状态持续时长</para>
        /// <para>@cn 状态持续时长</para>
        /// </summary>
        public decimal Duration { get { return GetProperty(DurationProperty); } set { SetProperty(DurationProperty, value); } }

        /// <summary>
        /// <para>@en 采集时间</para> + 
        /// <para>@cn 采集时间</para> + 
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateTime> CollectDateProperty = P<LineStatusRecord>.Register(e => e.CollectDate);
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
        public static readonly Property<DateTime> ShiftDateProperty = P<LineStatusRecord>.Register(e => e.ShiftDate);
        /// <summary>
        /// <para>@en 班次日期</para>
        /// <para>@cn 班次日期</para>
        /// </summary>
        public DateTime ShiftDate { get { return GetProperty(ShiftDateProperty); } set { SetProperty(ShiftDateProperty, value); } }

    }

    /// <summary>
    /// Maps LineStatusRecord to LINE_STATUS_REC. LineStatus is an enum property and is stored as
    /// mapped by the framework, so reordering or renumbering LineStatus members changes the meaning
    /// of rows already saved.
    /// </summary>
    class LineStatusRecordConfig : EntityConfig<LineStatusRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every registered property, including LineStatusDesc and
            // Duration, so each needs a column in LINE_STATUS_REC.
            Meta.MapTable("LINE_STATUS_REC").MapAllProperties();
            // Phantoms are enabled, as in the other scada record configs.
            Meta.EnablePhantoms();
        }
    }
}
