using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 机台线速度记录表实体
    /// </summary>
    [Label("机台线速度记录表"), DisplayMember(nameof(Id))]
    [Serializable]
    [RootEntity]
    public class LineSpeedRecord : global::CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// <para>@en 机台ID</para> 
        /// <para>@cn 机台ID</para> 
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<LineSpeedRecord>.RegisterRefId(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public double? MachineId
        {
            // The reference id is stored as a nullable double, so a record may exist with no
            // machine linked; the cast reads the framework's nullable id back as double?.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            // Setting null clears the link; the id and the Machine reference below share
            // MachineIdProperty, so changing one changes what the other resolves to.
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台ID</para> + 
        /// <para>@cn 机台ID</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<LineSpeedRecord>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// <para>@en 机台ID</para>
        /// <para>@cn 机台ID</para>
        /// </summary>
        public WipResource Machine
        {
            // Resolves the WipResource through MachineIdProperty; with a null MachineId there is
            // nothing to resolve.
            get { return this.GetRefEntity(MachineProperty); }
            // Assigning an entity also sets MachineId, because MachineProperty was registered
            // against MachineIdProperty.
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// <para>@en 机台编号</para> + 
        /// <para>@cn 机台编号</para> + 
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineCodeProperty = P<LineSpeedRecord>.Register(e => e.MachineCode);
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
        public static readonly Property<string> MachineNameProperty = P<LineSpeedRecord>.Register(e => e.MachineName);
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
        public static readonly Property<string> DataCollectPointProperty = P<LineSpeedRecord>.Register(e => e.DataCollectPoint);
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
        public static readonly Property<string> ScadaTableNameProperty = P<LineSpeedRecord>.Register(e => e.ScadaTableName);
        /// <summary>
        /// <para>@en 采集表名</para>
        /// <para>@cn 采集表名</para>
        /// </summary>
        public string ScadaTableName { get { return GetProperty(ScadaTableNameProperty); } set { SetProperty(ScadaTableNameProperty, value); } }

        /// <summary>
        /// <para>@en 线速度</para> + 
        /// <para>@cn 线速度</para> + 
        /// </summary>
        [Label("线速度")]
        public static readonly Property<decimal> LineSpeedProperty = P<LineSpeedRecord>.Register(e => e.LineSpeed);
        /// <summary>
        /// <para>@en 线速度</para>
        /// <para>@cn 线速度</para>
        /// </summary>
        public decimal LineSpeed { get { return GetProperty(LineSpeedProperty); } set { SetProperty(LineSpeedProperty, value); } }

        /// <summary>
        /// <para>@en 采集时间</para> + 
        /// <para>@cn 采集时间</para> + 
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateTime> CollectDateProperty = P<LineSpeedRecord>.Register(e => e.CollectDate);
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
        public static readonly Property<DateTime> ShiftDateProperty = P<LineSpeedRecord>.Register(e => e.ShiftDate);
        /// <summary>
        /// <para>@en 班次日期</para>
        /// <para>@cn 班次日期</para>
        /// </summary>
        public DateTime ShiftDate { get { return GetProperty(ShiftDateProperty); } set { SetProperty(ShiftDateProperty, value); } }

    }

    /// <summary>
    /// Maps LineSpeedRecord to LINE_SPEED_REC. MapAllProperties maps every registered property, so
    /// a new Register call here also needs a matching column in that table.
    /// </summary>
    class LineSpeedRecordConfig : EntityConfig<LineSpeedRecord>
    {
        protected override void ConfigMeta()
        {
            // The table name is a fixed string; renaming it here without renaming the table in the
            // database breaks every read and write of this entity.
            Meta.MapTable("LINE_SPEED_REC").MapAllProperties();
            // Phantoms are enabled, matching the other scada record configs, so all four record
            // types share the same delete behaviour.
            Meta.EnablePhantoms();
        }
    }
}
