/*
 * Defines the persisted history record for drawing and crimping equipment. Each record holds the
 * equipment type and the machine, given both as a nullable WipResource reference and as separate
 * code and name strings. It also holds the collection point, the source table name, five
 * timestamps and a set of nullable speed, temperature and frequency readings.
 * LsQsEquipHisRecordConfig maps every property to table LSQS_EQUIP_REC. The entity runs no logic
 * of its own; each value is a registered managed property read and written through GetProperty and
 * SetProperty or their reference counterparts.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 拉丝/曲丝设备历史数据记录表
    /// </summary>
    [DisplayMember( nameof(Id) )]
    [Label( Description = " 拉丝/曲丝设备历史数据记录表" )]
    [RootEntity]
    [Serializable]
    public class LsQsEquipHisRecord : DataEntity
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        [Label( Description = "设备类型" )]
        public static readonly Property<EquipmentType> EquipmentTypeProperty = P<LsQsEquipHisRecord>.Register( e => e.EquipmentType );

        public EquipmentType EquipmentType { get => GetProperty( EquipmentTypeProperty ); set => SetProperty( EquipmentTypeProperty, value ); }

        /// <summary>
        /// 机台
        /// </summary>
        [Label( Description = "机台号" )]
        public static readonly IRefIdProperty MachineIdProperty = P<LsQsEquipHisRecord>.RegisterRefId<double>( e => e.MachineId );

        /// <summary>
        /// Navigation property paired with MachineIdProperty, so Machine is resolved from the id
        /// held in MachineId.
        /// </summary>
        [Label( Description = "机台号" )]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<LsQsEquipHisRecord>.RegisterRef<WipResource>( e => e.Machine, LsQsEquipHisRecord.MachineIdProperty );

        /// <summary>
        /// Shares the 机台号 label with the machine reference but holds the code as plain text in its
        /// own column, so it is kept even when MachineId is null.
        /// </summary>
        [Label( Description = "机台号" )]
        public static readonly Property<string> MachineCodeProperty = P<LsQsEquipHisRecord>.Register( e => e.MachineCode );

        /// <summary>
        /// Like MachineCode, this is a text value held independently of the Machine reference; this
        /// class does not derive it from Machine.
        /// </summary>
        [Label( Description = "机台名称" )]
        public static readonly Property<string> MachineNameProperty = P<LsQsEquipHisRecord>.Register( e => e.MachineName );

        /// <summary>
        /// The id is read through GetRefNullableId, so a record can exist with no linked
        /// WipResource. MachineCode and MachineName are then the only machine identification it
        /// carries.
        /// </summary>
        public double? MachineId { get => GetRefNullableId( MachineIdProperty ); set => SetRefNullableId( MachineIdProperty, value ); }

        public WipResource Machine { get => GetRefEntity( MachineProperty ); set => SetRefEntity( MachineProperty, value ); }

        public string MachineCode { get => GetProperty( MachineCodeProperty ); set => SetProperty( MachineCodeProperty, value ); }

        public string MachineName { get => GetProperty( MachineNameProperty ); set => SetProperty( MachineNameProperty, value ); }

        /// <summary>
        /// 采集点位
        /// </summary>
        [Label( Description = "采集点位" )]
        public static readonly Property<string> DataCollectPointProperty = P<LsQsEquipHisRecord>.Register( e => e.DataCollectPoint );

        /// <summary>
        /// Free-text point name; together with ScadaTableName it records where the values were
        /// collected.
        /// </summary>
        public string DataCollectPoint { get => GetProperty( DataCollectPointProperty ); set => SetProperty( DataCollectPointProperty, value ); }

        /// <summary>
        /// 数采表名
        /// </summary>
        [Label( Description = "数采表名" )]
        public static readonly Property<string> ScadaTableNameProperty = P<LsQsEquipHisRecord>.Register( e => e.ScadaTableName );

        /// <summary>
        /// Names the data-acquisition table as a plain string rather than as a reference to another
        /// entity.
        /// </summary>
        public string ScadaTableName { get => GetProperty( ScadaTableNameProperty ); set => SetProperty( ScadaTableNameProperty, value ); }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label( Description = "开始时间" )]
        public static readonly Property<DateTime> BeginTimeProperty = P<LsQsEquipHisRecord>.Register( e => e.BeginTime );

        /// <summary>
        /// BeginTime and EndTime are independent non-nullable values; the entity itself places no
        /// order between them.
        /// </summary>
        public DateTime BeginTime { get => GetProperty( BeginTimeProperty ); set => SetProperty( BeginTimeProperty, value ); }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label( Description = "结束时间" )]
        public static readonly Property<DateTime> EndTimeProperty = P<LsQsEquipHisRecord>.Register( e => e.EndTime );

        public DateTime EndTime { get => GetProperty( EndTimeProperty ); set => SetProperty( EndTimeProperty, value ); }

        /// <summary>
        /// 采集时间
        /// </summary>
        [Label( Description = "采集时间" )]
        public static readonly Property<DateTime> CollectDateProperty = P<LsQsEquipHisRecord>.Register( e => e.CollectDate );

        /// <summary>
        /// CollectDate, ShiftDate and ScadaTime are separate non-nullable timestamps, so each
        /// record carries all five times even when some of them coincide.
        /// </summary>
        public DateTime CollectDate { get => GetProperty( CollectDateProperty ); set => SetProperty( CollectDateProperty, value ); }

        /// <summary>
        /// 班次日期
        /// </summary>
        [Label( Description = "班次日期" )]
        public static readonly Property<DateTime> ShiftDateProperty = P<LsQsEquipHisRecord>.Register( e => e.ShiftDate );

        public DateTime ShiftDate { get => GetProperty( ShiftDateProperty ); set => SetProperty( ShiftDateProperty, value ); }

        /// <summary>
        /// 数采时间
        /// </summary>
        [Label( Description = "数采时间" )]
        public static readonly Property<DateTime> ScadaTimeProperty = P<LsQsEquipHisRecord>.Register( e => e.ScadaTime );

        public DateTime ScadaTime { get => GetProperty( ScadaTimeProperty ); set => SetProperty( ScadaTimeProperty, value ); }

        /// <summary>
        /// 主机1转速
        /// </summary>
        [Label( Description = "主机1转速" )]
        public static readonly Property<decimal?> SpeedZhuJi1Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedZhuJi1 );

        /// <summary>
        /// Main-unit speeds 1 to 4 are each nullable decimals, so a missing reading stays null
        /// rather than zero and remains distinct from a reading of 0.
        /// </summary>
        public decimal? SpeedZhuJi1 { get => GetProperty( SpeedZhuJi1Property ); set => SetProperty( SpeedZhuJi1Property, value ); }

        /// <summary>
        /// 主机2转速
        /// </summary>
        [Label( Description = "主机2转速" )]
        public static readonly Property<decimal?> SpeedZhuJi2Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedZhuJi2 );

        public decimal? SpeedZhuJi2 { get => GetProperty( SpeedZhuJi2Property ); set => SetProperty( SpeedZhuJi2Property, value ); }

        /// <summary>
        /// 主机3转速
        /// </summary>
        [Label( Description = "主机3转速" )]
        public static readonly Property<decimal?> SpeedZhuJi3Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedZhuJi3 );

        public decimal? SpeedZhuJi3 { get => GetProperty( SpeedZhuJi3Property ); set => SetProperty( SpeedZhuJi3Property, value ); }

        /// <summary>
        /// 主机4转速
        /// </summary>
        [Label( Description = "主机4转速" )]
        public static readonly Property<decimal?> SpeedZhuJi4Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedZhuJi4 );

        public decimal? SpeedZhuJi4 { get => GetProperty( SpeedZhuJi4Property ); set => SetProperty( SpeedZhuJi4Property, value ); }

        /// <summary>
        /// 计量泵1转速
        /// </summary>
        [Label( Description = "计量泵1转速" )]
        public static readonly Property<decimal?> SpeedJiLiang1Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedJiLiang1 );

        /// <summary>
        /// Metering pump speeds follow the same numbered 1 to 4 pattern and nullable convention as
        /// SpeedZhuJi1 to SpeedZhuJi4.
        /// </summary>
        public decimal? SpeedJiLiang1 { get => GetProperty( SpeedJiLiang1Property ); set => SetProperty( SpeedJiLiang1Property, value ); }

        /// <summary>
        /// 计量泵2转速
        /// </summary>
        [Label( Description = "计量泵2转速" )]
        public static readonly Property<decimal?> SpeedJiLiang2Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedJiLiang2 );

        public decimal? SpeedJiLiang2 { get => GetProperty( SpeedJiLiang2Property ); set => SetProperty( SpeedJiLiang2Property, value ); }

        /// <summary>
        /// 计量泵3转速
        /// </summary>
        [Label( Description = "计量泵3转速" )]
        public static readonly Property<decimal?> SpeedJiLiang3Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedJiLiang3 );

        public decimal? SpeedJiLiang3 { get => GetProperty( SpeedJiLiang3Property ); set => SetProperty( SpeedJiLiang3Property, value ); }

        /// <summary>
        /// 计量泵4转速
        /// </summary>
        [Label( Description = "计量泵4转速" )]
        public static readonly Property<decimal?> SpeedJiLiang4Property = P<LsQsEquipHisRecord>.Register( e => e.SpeedJiLiang4 );

        public decimal? SpeedJiLiang4 { get => GetProperty( SpeedJiLiang4Property ); set => SetProperty( SpeedJiLiang4Property, value ); }

        /// <summary>
        /// 定型辊线速度
        /// </summary>
        [Label( Description = "定型辊线速度" )]
        public static readonly Property<decimal?> SpeedDingXingGuProperty = P<LsQsEquipHisRecord>.Register( e => e.SpeedDingXingGu );

        /// <summary>
        /// A roll line speed labelled 定型辊线速度, nullable like every reading below it.
        /// </summary>
        public decimal? SpeedDingXingGu { get => GetProperty( SpeedDingXingGuProperty ); set => SetProperty( SpeedDingXingGuProperty, value ); }

        /// <summary>
        /// 牵伸水箱温度
        /// </summary>
        [Label( Description = "牵伸水箱温度" )]
        public static readonly Property<decimal?> TempQianShenProperty = P<LsQsEquipHisRecord>.Register( e => e.TempQianShen );

        /// <summary>
        /// The two tank temperatures, TempQianShen and TempDingxing, use the same decimal? form as
        /// the speeds, and the entity records no unit for them.
        /// </summary>
        public decimal? TempQianShen { get => GetProperty( TempQianShenProperty ); set => SetProperty( TempQianShenProperty, value ); }

        /// <summary>
        /// 定型水箱温度
        /// </summary>
        [Label( Description = "定型水箱温度" )]
        public static readonly Property<decimal?> TempDingxingProperty = P<LsQsEquipHisRecord>.Register( e => e.TempDingxing );

        public decimal? TempDingxing { get => GetProperty( TempDingxingProperty ); set => SetProperty( TempDingxingProperty, value ); }

        /// <summary>
        /// 二位牵伸辊线速度
        /// </summary>
        [Label( Description = "二位牵伸辊线速度" )]
        public static readonly Property<decimal?> SpeedQianShenGunProperty = P<LsQsEquipHisRecord>.Register( e => e.SpeedQianShenGun );

        /// <summary>
        /// A linear speed kept apart from the four main-unit rotation speeds above.
        /// </summary>
        public decimal? SpeedQianShenGun { get => GetProperty( SpeedQianShenGunProperty ); set => SetProperty( SpeedQianShenGunProperty, value ); }

        /// <summary>
        /// 收卷上限频率
        /// </summary>
        [Label( Description = "收卷上限频率" )]
        public static readonly Property<decimal?> FreqShouJuanMaxProperty = P<LsQsEquipHisRecord>.Register( e => e.FreqShouJuanMax );

        /// <summary>
        /// FreqShouJuanMax and FreqShouJuanMin form an upper and lower limit pair by label. Each is
        /// stored on its own, and either one can be null independently of the other.
        /// </summary>
        public decimal? FreqShouJuanMax { get => GetProperty( FreqShouJuanMaxProperty ); set => SetProperty( FreqShouJuanMaxProperty, value ); }

        /// <summary>
        /// 收卷下限频率
        /// </summary>
        [Label( Description = "收卷下限频率" )]
        public static readonly Property<decimal?> FreqShouJuanMinProperty = P<LsQsEquipHisRecord>.Register( e => e.FreqShouJuanMin );

        public decimal? FreqShouJuanMin { get => GetProperty( FreqShouJuanMinProperty ); set => SetProperty( FreqShouJuanMinProperty, value ); }
    }

    /// <summary>
    /// Maps the record to table LSQS_EQUIP_REC; unlike SampleWorkingHourConfig, it does not call
    /// DisableInvOrg.
    /// </summary>
    class LsQsEquipHisRecordConfig : EntityConfig<LsQsEquipHisRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to columns of this table, including
            // the MachineCode and MachineName strings and all the nullable readings.
            Meta.MapTable( "LSQS_EQUIP_REC" ).MapAllProperties();
            // EnablePhantoms is called here as it is in SampleWorkingHourConfig, so both entities
            // share that setting.
            Meta.EnablePhantoms();
        }
    }
}
