/*
 * Holds one historical sample from a machine. The sample has a reference to a WipResource plus its
 * own code and name strings, the collection point and source table name, five time stamps, upper
 * and lower temperatures and fan speeds for zones 01 to 10, an overall running speed and an on/off
 * flag. The class has no behaviour beyond property access. Each CLR property reads and writes
 * through the DataEntity base, keyed by a static descriptor registered with P<BjEquipHisRecord>.
 * The class keeps no backing fields of its own. It relates no two values to each other, so any
 * consistency between them is left to callers.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Scadas
{
    #region BjEquipHisRecord

    /// <summary>
    /// BjEquipHisRecord
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label(" 背胶设备历史数据记录表")]
    [DisplayMember(nameof(Id))]
    public class BjEquipHisRecord : DataEntity
    {

        #region Field

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<BjEquipHisRecord>.RegisterRefId<Double>(e => e.MachineId, ReferenceType.Normal);


        /// <summary>
        /// 机台号
        /// </summary>
        public Double? MachineId
        {
            // Reads the nullable reference id through GetRefNullableId and casts it to Double?,
            // the id type given to RegisterRefId<Double>. Null means no machine is referenced, so
            // callers must handle HasValue == false before using the number.
            get { return (Double?)GetRefNullableId(MachineIdProperty); }
            // Writes under MachineIdProperty, the same descriptor that MachineProperty was
            // registered against. Passing null clears the reference id.
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> MachineProperty = P<BjEquipHisRecord>.RegisterRef<CYVIVO.Resources.WipResources.WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// 机台号
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource Machine
        {
            // MachineProperty is initialized by passing MachineIdProperty to RegisterRef. C# runs
            // static field initializers in textual order, so MachineIdProperty has to stay
            // declared above MachineProperty. If the order were swapped, it would still be null
            // when RegisterRef receives it.
            get { return GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(MachineProperty); }
            // Stores the entity through MachineProperty. MachineCode and MachineName are separate
            // columns that nothing in this class touches when Machine or MachineId changes, so
            // they can disagree with the referenced machine unless the caller sets all three
            // together.
            set { SetRefEntity(MachineProperty, value); }
        }



        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<String> MachineCodeProperty = P<BjEquipHisRecord>.Register<String>(e => e.MachineCode);
        /// <summary>
        /// 机台号
        /// </summary>
        public String MachineCode
        {
            // Reads from the base class's property store, keyed by MachineCodeProperty, rather
            // than from a field. The getter, the setter and the registration lambda e =>
            // e.MachineCode must all name the same descriptor and property, or the value would
            // land in another column.
            get { return GetProperty(MachineCodeProperty); }
            // The string is stored as given. This class applies no trimming, length check or null
            // check, so null and empty are both kept.
            set { SetProperty(MachineCodeProperty, value); }
        }


        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<String> MachineNameProperty = P<BjEquipHisRecord>.Register<String>(e => e.MachineName);
        /// <summary>
        /// 机台名称
        /// </summary>
        public String MachineName
        {
            // Plain string copy of the machine's name, independent of Machine. Reading it never
            // loads or consults the referenced WipResource.
            get { return GetProperty(MachineNameProperty); }
            // Same pattern as MachineCode. The setter passes the value straight to SetProperty
            // with no validation.
            set { SetProperty(MachineNameProperty, value); }
        }


        /// <summary>
        /// 采集点位
        /// </summary>
        [Label("采集点位")]
        public static readonly Property<String> DataCollectPointProperty = P<BjEquipHisRecord>.Register<String>(e => e.DataCollectPoint);
        /// <summary>
        /// 采集点位
        /// </summary>
        public String DataCollectPoint
        {
            // Free-form string. Nothing here checks its format or that it matches any configured
            // point, so two records for the same machine may carry differing spellings.
            get { return GetProperty(DataCollectPointProperty); }
            set { SetProperty(DataCollectPointProperty, value); }
        }


        /// <summary>
        /// 数采表名
        /// </summary>
        [Label("数采表名")]
        public static readonly Property<String> ScadaTableNameProperty = P<BjEquipHisRecord>.Register<String>(e => e.ScadaTableName);
        /// <summary>
        /// 数采表名
        /// </summary>
        public String ScadaTableName
        {
            // Stores the table name only as text. This class neither checks that the table exists
            // nor uses the name to read data.
            get { return GetProperty(ScadaTableNameProperty); }
            set { SetProperty(ScadaTableNameProperty, value); }
        }


        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<BjEquipHisRecord>.Register<DateTime>(e => e.BeginTime);
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            // BeginTime is a non-nullable DateTime, unlike the Decimal? readings, so the type
            // cannot express an absent start time. Callers that have none must pick a value
            // themselves.
            get { return GetProperty(BeginTimeProperty); }
            // Nothing in this class compares BeginTime with EndTime.
            set { SetProperty(BeginTimeProperty, value); }
        }


        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<BjEquipHisRecord>.Register<DateTime>(e => e.EndTime);
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            // Stored independently of BeginTime. For example, BeginTime 08:00 with EndTime 07:00
            // would be accepted and kept unchanged, because no range rule is enforced here.
            get { return GetProperty(EndTimeProperty); }
            // Kind and time zone of the DateTime are passed through untouched. Mixing local and
            // UTC values across records is therefore not detected by this class.
            set { SetProperty(EndTimeProperty, value); }
        }


        /// <summary>
        /// 采集时间
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateTime> CollectDateProperty = P<BjEquipHisRecord>.Register<DateTime>(e => e.CollectDate);
        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime CollectDate
        {
            // CollectDate and ScadaTime are two separate columns. Neither is derived from the
            // other here, so both must be set explicitly if both are wanted.
            get { return GetProperty(CollectDateProperty); }
            // Non-nullable like the other time stamps. Setting one time value leaves the others as
            // they were.
            set { SetProperty(CollectDateProperty, value); }
        }


        /// <summary>
        /// 班次日期
        /// </summary>
        [Label("班次日期")]
        public static readonly Property<DateTime> ShiftDateProperty = P<BjEquipHisRecord>.Register<DateTime>(e => e.ShiftDate);
        /// <summary>
        /// 班次日期
        /// </summary>
        public DateTime ShiftDate
        {
            // Although used as a date, it is a full DateTime. The setter does not truncate to the
            // date part, so 2 records of the same shift can differ in ShiftDate if a time of day
            // is included.
            get { return GetProperty(ShiftDateProperty); }
            set { SetProperty(ShiftDateProperty, value); }
        }


        /// <summary>
        /// 数采时间
        /// </summary>
        [Label("数采时间")]
        public static readonly Property<DateTime> ScadaTimeProperty = P<BjEquipHisRecord>.Register<DateTime>(e => e.ScadaTime);
        /// <summary>
        /// 数采时间
        /// </summary>
        public DateTime ScadaTime
        {
            // Separate from CollectDate and from the Begin/End pair. This class relates none of
            // these five time stamps to one another.
            get { return GetProperty(ScadaTimeProperty); }
            set { SetProperty(ScadaTimeProperty, value); }
        }


        /// <summary>
        /// 一区上温度
        /// </summary>
        [Label("一区上温度")]
        public static readonly Property<Decimal?> Temp01UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp01Up);
        /// <summary>
        /// 一区上温度
        /// </summary>
        public Decimal? Temp01Up
        {
            // First of 20 Decimal? temperatures, one upper and one lower per zone 01 to 10. Null
            // means no value was set and is kept apart from a real reading of 0.
            get { return GetProperty(Temp01UpProperty); }
            // Decimal keeps the digits as given. For example, 180.5 stays 180.5 with no binary
            // rounding, unlike the Double used for MachineId.
            set { SetProperty(Temp01UpProperty, value); }
        }


        /// <summary>
        /// 二区上温度
        /// </summary>
        [Label("二区上温度")]
        public static readonly Property<Decimal?> Temp02UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp02Up);
        /// <summary>
        /// 二区上温度
        /// </summary>
        public Decimal? Temp02Up
        {
            // Zone numbers are written with two digits, so as text the names sort in zone order:
            // Temp01Up, Temp02Up … Temp09Up, Temp10Up. With one digit, Temp10Up would sort before
            // Temp2Up.
            get { return GetProperty(Temp02UpProperty); }
            set { SetProperty(Temp02UpProperty, value); }
        }


        /// <summary>
        /// 三区上温度
        /// </summary>
        [Label("三区上温度")]
        public static readonly Property<Decimal?> Temp03UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp03Up);
        /// <summary>
        /// 三区上温度
        /// </summary>
        public Decimal? Temp03Up
        {
            // Each zone's getter and setter must use that zone's own descriptor. Pointing Temp03Up
            // at Temp04UpProperty would compile and silently make the two zones share one column.
            get { return GetProperty(Temp03UpProperty); }
            set { SetProperty(Temp03UpProperty, value); }
        }


        /// <summary>
        /// 四区上温度
        /// </summary>
        [Label("四区上温度")]
        public static readonly Property<Decimal?> Temp04UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp04Up);
        /// <summary>
        /// 四区上温度
        /// </summary>
        public Decimal? Temp04Up
        {
            // No range or unit check is applied to any temperature. Negative or very large values
            // are stored as given.
            get { return GetProperty(Temp04UpProperty); }
            set { SetProperty(Temp04UpProperty, value); }
        }


        /// <summary>
        /// 五区上温度
        /// </summary>
        [Label("五区上温度")]
        public static readonly Property<Decimal?> Temp05UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp05Up);
        /// <summary>
        /// 五区上温度
        /// </summary>
        public Decimal? Temp05Up
        {
            // Reads zone five's upper value only. No property here aggregates zones, such as an
            // average or a maximum, so such figures must be computed by the caller.
            get { return GetProperty(Temp05UpProperty); }
            set { SetProperty(Temp05UpProperty, value); }
        }


        /// <summary>
        /// 六区上温度
        /// </summary>
        [Label("六区上温度")]
        public static readonly Property<Decimal?> Temp06UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp06Up);
        /// <summary>
        /// 六区上温度
        /// </summary>
        public Decimal? Temp06Up
        {
            // Same pattern as the other zones. The value is null until set, and setting it to null
            // clears it.
            get { return GetProperty(Temp06UpProperty); }
            set { SetProperty(Temp06UpProperty, value); }
        }


        /// <summary>
        /// 七区上温度
        /// </summary>
        [Label("七区上温度")]
        public static readonly Property<Decimal?> Temp07UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp07Up);
        /// <summary>
        /// 七区上温度
        /// </summary>
        public Decimal? Temp07Up
        {
            // Upper zone seven. Its lower counterpart is Temp07Down, and the pair shares the zone
            // number so they can be matched by name.
            get { return GetProperty(Temp07UpProperty); }
            set { SetProperty(Temp07UpProperty, value); }
        }


        /// <summary>
        /// 八区上温度
        /// </summary>
        [Label("八区上温度")]
        public static readonly Property<Decimal?> Temp08UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp08Up);
        /// <summary>
        /// 八区上温度
        /// </summary>
        public Decimal? Temp08Up
        {
            // Upper zone eight. It is stored independently of the fan speed Speed08Up, and nothing
            // links a temperature to its zone's fan.
            get { return GetProperty(Temp08UpProperty); }
            set { SetProperty(Temp08UpProperty, value); }
        }


        /// <summary>
        /// 九区上温度
        /// </summary>
        [Label("九区上温度")]
        public static readonly Property<Decimal?> Temp09UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp09Up);
        /// <summary>
        /// 九区上温度
        /// </summary>
        public Decimal? Temp09Up
        {
            // Upper zone nine. Nothing requires the zones to be filled in order, so a record may
            // hold Temp09Up while Temp01Up is null.
            get { return GetProperty(Temp09UpProperty); }
            set { SetProperty(Temp09UpProperty, value); }
        }


        /// <summary>
        /// 十区上温度
        /// </summary>
        [Label("十区上温度")]
        public static readonly Property<Decimal?> Temp10UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp10Up);
        /// <summary>
        /// 十区上温度
        /// </summary>
        public Decimal? Temp10Up
        {
            // Last upper zone. Upper zones run 01 to 10 and the lower zones below repeat the same
            // numbering, so Temp03Up and Temp03Down form the pair for zone three.
            get { return GetProperty(Temp10UpProperty); }
            // Adding an eleventh zone would need a new descriptor, a CLR property and a Label,
            // following the same pattern. No loop or array here enumerates the zones.
            set { SetProperty(Temp10UpProperty, value); }
        }


        /// <summary>
        /// 一区下温度
        /// </summary>
        [Label("一区下温度")]
        public static readonly Property<Decimal?> Temp01DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp01Down);
        /// <summary>
        /// 一区下温度
        /// </summary>
        public Decimal? Temp01Down
        {
            // First lower-zone temperature. Like the upper ones, it is a Decimal? where null means
            // no value was set.
            get { return GetProperty(Temp01DownProperty); }
            set { SetProperty(Temp01DownProperty, value); }
        }


        /// <summary>
        /// 二区下温度
        /// </summary>
        [Label("二区下温度")]
        public static readonly Property<Decimal?> Temp02DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp02Down);
        /// <summary>
        /// 二区下温度
        /// </summary>
        public Decimal? Temp02Down
        {
            // Lower zone two, read through its own descriptor Temp02DownProperty.
            get { return GetProperty(Temp02DownProperty); }
            set { SetProperty(Temp02DownProperty, value); }
        }


        /// <summary>
        /// 三区下温度
        /// </summary>
        [Label("三区下温度")]
        public static readonly Property<Decimal?> Temp03DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp03Down);
        /// <summary>
        /// 三区下温度
        /// </summary>
        public Decimal? Temp03Down
        {
            get { return GetProperty(Temp03DownProperty); }
            set { SetProperty(Temp03DownProperty, value); }
        }


        /// <summary>
        /// 四区下温度
        /// </summary>
        [Label("四区下温度")]
        public static readonly Property<Decimal?> Temp04DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp04Down);
        /// <summary>
        /// 四区下温度
        /// </summary>
        public Decimal? Temp04Down
        {
            // The Up and Down values of a zone are never compared or combined here. For example,
            // Temp04Up = 200 and Temp04Down = 150 are simply kept side by side.
            get { return GetProperty(Temp04DownProperty); }
            set { SetProperty(Temp04DownProperty, value); }
        }


        /// <summary>
        /// 五区下温度
        /// </summary>
        [Label("五区下温度")]
        public static readonly Property<Decimal?> Temp05DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp05Down);
        /// <summary>
        /// 五区下温度
        /// </summary>
        public Decimal? Temp05Down
        {
            get { return GetProperty(Temp05DownProperty); }
            set { SetProperty(Temp05DownProperty, value); }
        }


        /// <summary>
        /// 六区下温度
        /// </summary>
        [Label("六区下温度")]
        public static readonly Property<Decimal?> Temp06DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp06Down);
        /// <summary>
        /// 六区下温度
        /// </summary>
        public Decimal? Temp06Down
        {
            // Lower zone six. The value passes straight to SetProperty with no rounding or
            // scaling.
            get { return GetProperty(Temp06DownProperty); }
            set { SetProperty(Temp06DownProperty, value); }
        }


        /// <summary>
        /// 七区下温度
        /// </summary>
        [Label("七区下温度")]
        public static readonly Property<Decimal?> Temp07DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp07Down);
        /// <summary>
        /// 七区下温度
        /// </summary>
        public Decimal? Temp07Down
        {
            get { return GetProperty(Temp07DownProperty); }
            set { SetProperty(Temp07DownProperty, value); }
        }


        /// <summary>
        /// 八区下温度
        /// </summary>
        [Label("八区下温度")]
        public static readonly Property<Decimal?> Temp08DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp08Down);
        /// <summary>
        /// 八区下温度
        /// </summary>
        public Decimal? Temp08Down
        {
            // Lower zone eight. Clearing it with null does not affect Temp08Up.
            get { return GetProperty(Temp08DownProperty); }
            set { SetProperty(Temp08DownProperty, value); }
        }


        /// <summary>
        /// 九区下温度
        /// </summary>
        [Label("九区下温度")]
        public static readonly Property<Decimal?> Temp09DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp09Down);
        /// <summary>
        /// 九区下温度
        /// </summary>
        public Decimal? Temp09Down
        {
            get { return GetProperty(Temp09DownProperty); }
            set { SetProperty(Temp09DownProperty, value); }
        }


        /// <summary>
        /// 十区下温度
        /// </summary>
        [Label("十区下温度")]
        public static readonly Property<Decimal?> Temp10DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Temp10Down);
        /// <summary>
        /// 十区下温度
        /// </summary>
        public Decimal? Temp10Down
        {
            // Last lower-zone temperature, which ends the 20 temperature properties.
            get { return GetProperty(Temp10DownProperty); }
            // The temperature block ends here. The fan-speed properties that follow mirror the
            // same zone and Up/Down layout.
            set { SetProperty(Temp10DownProperty, value); }
        }


        /// <summary>
        /// 一区上风机速度
        /// </summary>
        [Label("一区上风机速度")]
        public static readonly Property<Decimal?> Speed01UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed01Up);
        /// <summary>
        /// 一区上风机速度
        /// </summary>
        public Decimal? Speed01Up
        {
            // First of 20 Decimal? fan speeds, laid out like the temperatures, so Speed05Up
            // belongs with Temp05Up. Null means no value, kept apart from a fan speed of 0.
            get { return GetProperty(Speed01UpProperty); }
            // No range check is applied. A negative speed would be stored as given.
            set { SetProperty(Speed01UpProperty, value); }
        }


        /// <summary>
        /// 二区上风机速度
        /// </summary>
        [Label("二区上风机速度")]
        public static readonly Property<Decimal?> Speed02UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed02Up);
        /// <summary>
        /// 二区上风机速度
        /// </summary>
        public Decimal? Speed02Up
        {
            get { return GetProperty(Speed02UpProperty); }
            set { SetProperty(Speed02UpProperty, value); }
        }


        /// <summary>
        /// 三区上风机速度
        /// </summary>
        [Label("三区上风机速度")]
        public static readonly Property<Decimal?> Speed03UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed03Up);
        /// <summary>
        /// 三区上风机速度
        /// </summary>
        public Decimal? Speed03Up
        {
            // Upper zone three. This class does not check it against SpeedDevice or any other
            // speed.
            get { return GetProperty(Speed03UpProperty); }
            set { SetProperty(Speed03UpProperty, value); }
        }


        /// <summary>
        /// 四区上风机速度
        /// </summary>
        [Label("四区上风机速度")]
        public static readonly Property<Decimal?> Speed04UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed04Up);
        /// <summary>
        /// 四区上风机速度
        /// </summary>
        public Decimal? Speed04Up
        {
            get { return GetProperty(Speed04UpProperty); }
            set { SetProperty(Speed04UpProperty, value); }
        }


        /// <summary>
        /// 五区上风机速度
        /// </summary>
        [Label("五区上风机速度")]
        public static readonly Property<Decimal?> Speed05UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed05Up);
        /// <summary>
        /// 五区上风机速度
        /// </summary>
        public Decimal? Speed05Up
        {
            get { return GetProperty(Speed05UpProperty); }
            set { SetProperty(Speed05UpProperty, value); }
        }


        /// <summary>
        /// 六区上风机速度
        /// </summary>
        [Label("六区上风机速度")]
        public static readonly Property<Decimal?> Speed06UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed06Up);
        /// <summary>
        /// 六区上风机速度
        /// </summary>
        public Decimal? Speed06Up
        {
            // Upper zone six. Each fan-speed property reads only its own descriptor, so the zones
            // never share state.
            get { return GetProperty(Speed06UpProperty); }
            set { SetProperty(Speed06UpProperty, value); }
        }


        /// <summary>
        /// 七区上风机速度
        /// </summary>
        [Label("七区上风机速度")]
        public static readonly Property<Decimal?> Speed07UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed07Up);
        /// <summary>
        /// 七区上风机速度
        /// </summary>
        public Decimal? Speed07Up
        {
            get { return GetProperty(Speed07UpProperty); }
            set { SetProperty(Speed07UpProperty, value); }
        }


        /// <summary>
        /// 八区上风机速度
        /// </summary>
        [Label("八区上风机速度")]
        public static readonly Property<Decimal?> Speed08UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed08Up);
        /// <summary>
        /// 八区上风机速度
        /// </summary>
        public Decimal? Speed08Up
        {
            get { return GetProperty(Speed08UpProperty); }
            set { SetProperty(Speed08UpProperty, value); }
        }


        /// <summary>
        /// 九区上风机速度
        /// </summary>
        [Label("九区上风机速度")]
        public static readonly Property<Decimal?> Speed09UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed09Up);
        /// <summary>
        /// 九区上风机速度
        /// </summary>
        public Decimal? Speed09Up
        {
            get { return GetProperty(Speed09UpProperty); }
            set { SetProperty(Speed09UpProperty, value); }
        }


        /// <summary>
        /// 十区上风机速度
        /// </summary>
        [Label("十区上风机速度")]
        public static readonly Property<Decimal?> Speed10UpProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed10Up);
        /// <summary>
        /// 十区上风机速度
        /// </summary>
        public Decimal? Speed10Up
        {
            // Last upper fan speed. Speed01Down to Speed10Down follow with the same numbering.
            get { return GetProperty(Speed10UpProperty); }
            set { SetProperty(Speed10UpProperty, value); }
        }


        /// <summary>
        /// 一区下风机速度
        /// </summary>
        [Label("一区下风机速度")]
        public static readonly Property<Decimal?> Speed01DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed01Down);
        /// <summary>
        /// 一区下风机速度
        /// </summary>
        public Decimal? Speed01Down
        {
            // First lower fan speed. It pairs by zone number with Speed01Up and with Temp01Down.
            get { return GetProperty(Speed01DownProperty); }
            set { SetProperty(Speed01DownProperty, value); }
        }


        /// <summary>
        /// 二区下风机速度
        /// </summary>
        [Label("二区下风机速度")]
        public static readonly Property<Decimal?> Speed02DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed02Down);
        /// <summary>
        /// 二区下风机速度
        /// </summary>
        public Decimal? Speed02Down
        {
            get { return GetProperty(Speed02DownProperty); }
            set { SetProperty(Speed02DownProperty, value); }
        }


        /// <summary>
        /// 三区下风机速度
        /// </summary>
        [Label("三区下风机速度")]
        public static readonly Property<Decimal?> Speed03DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed03Down);
        /// <summary>
        /// 三区下风机速度
        /// </summary>
        public Decimal? Speed03Down
        {
            get { return GetProperty(Speed03DownProperty); }
            set { SetProperty(Speed03DownProperty, value); }
        }


        /// <summary>
        /// 四区下风机速度
        /// </summary>
        [Label("四区下风机速度")]
        public static readonly Property<Decimal?> Speed04DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed04Down);
        /// <summary>
        /// 四区下风机速度
        /// </summary>
        public Decimal? Speed04Down
        {
            // Lower zone four. As with the temperatures, a mismatched descriptor here would
            // compile but store the value under another zone.
            get { return GetProperty(Speed04DownProperty); }
            set { SetProperty(Speed04DownProperty, value); }
        }


        /// <summary>
        /// 五区下风机速度
        /// </summary>
        [Label("五区下风机速度")]
        public static readonly Property<Decimal?> Speed05DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed05Down);
        /// <summary>
        /// 五区下风机速度
        /// </summary>
        public Decimal? Speed05Down
        {
            get { return GetProperty(Speed05DownProperty); }
            set { SetProperty(Speed05DownProperty, value); }
        }


        /// <summary>
        /// 六区下风机速度
        /// </summary>
        [Label("六区下风机速度")]
        public static readonly Property<Decimal?> Speed06DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed06Down);
        /// <summary>
        /// 六区下风机速度
        /// </summary>
        public Decimal? Speed06Down
        {
            get { return GetProperty(Speed06DownProperty); }
            set { SetProperty(Speed06DownProperty, value); }
        }


        /// <summary>
        /// 七区下风机速度
        /// </summary>
        [Label("七区下风机速度")]
        public static readonly Property<Decimal?> Speed07DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed07Down);
        /// <summary>
        /// 七区下风机速度
        /// </summary>
        public Decimal? Speed07Down
        {
            // Lower zone seven. It can be null while other zones hold values, since nothing
            // requires a complete set.
            get { return GetProperty(Speed07DownProperty); }
            set { SetProperty(Speed07DownProperty, value); }
        }


        /// <summary>
        /// 八区下风机速度
        /// </summary>
        [Label("八区下风机速度")]
        public static readonly Property<Decimal?> Speed08DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed08Down);
        /// <summary>
        /// 八区下风机速度
        /// </summary>
        public Decimal? Speed08Down
        {
            get { return GetProperty(Speed08DownProperty); }
            set { SetProperty(Speed08DownProperty, value); }
        }


        /// <summary>
        /// 九区下风机速度
        /// </summary>
        [Label("九区下风机速度")]
        public static readonly Property<Decimal?> Speed09DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed09Down);
        /// <summary>
        /// 九区下风机速度
        /// </summary>
        public Decimal? Speed09Down
        {
            get { return GetProperty(Speed09DownProperty); }
            set { SetProperty(Speed09DownProperty, value); }
        }


        /// <summary>
        /// 十区下风机速度
        /// </summary>
        [Label("十区下风机速度")]
        public static readonly Property<Decimal?> Speed10DownProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.Speed10Down);
        /// <summary>
        /// 十区下风机速度
        /// </summary>
        public Decimal? Speed10Down
        {
            // Last lower fan speed, which ends the 20 fan-speed properties.
            get { return GetProperty(Speed10DownProperty); }
            set { SetProperty(Speed10DownProperty, value); }
        }


        /// <summary>
        /// 设备运行速度
        /// </summary>
        [Label("设备运行速度")]
        public static readonly Property<Decimal?> SpeedDeviceProperty = P<BjEquipHisRecord>.Register<Decimal?>(e => e.SpeedDevice);
        /// <summary>
        /// 设备运行速度
        /// </summary>
        public Decimal? SpeedDevice
        {
            // A single value for the whole machine, separate from the 20 per-zone fan speeds. It
            // is nullable, so "not set" stays distinct from 0.
            get { return GetProperty(SpeedDeviceProperty); }
            // It is not derived from or checked against the zone speeds.
            set { SetProperty(SpeedDeviceProperty, value); }
        }


        /// <summary>
        /// 机台开关机状态
        /// </summary>
        [Label("机台开关机状态")]
        public static readonly Property<Boolean> StatusDeviceProperty = P<BjEquipHisRecord>.Register<Boolean>(e => e.StatusDevice);
        /// <summary>
        /// 机台开关机状态
        /// </summary>
        public Boolean StatusDevice
        {
            // Unlike the readings, this is a non-nullable Boolean, so it has only two states and
            // cannot record "unknown".
            get { return GetProperty(StatusDeviceProperty); }
            // It is not tied to SpeedDevice. For example, StatusDevice false with SpeedDevice 12
            // would be stored unchanged.
            set { SetProperty(StatusDeviceProperty, value); }
        }



        #endregion

    }

    #endregion

}
