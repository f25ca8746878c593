/*
 * Defines the shift entities. ShiftType groups shifts, each Shift references one ShiftType by id
 * and holds a begin and end time, and each ShiftRest references one Shift and holds a break inside
 * it. Each entity exposes its values through registered static Property fields, read and written
 * with GetProperty and SetProperty. Each config class maps its entity to its own table with
 * MapAllProperties and EnablePhantoms. ShiftTypeController queries these entities, orders shifts
 * and rests by BeginTime and converts their times to HHmm integers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.ShiftTypes
{
    /// <summary>
    /// 班制：一组班次
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("班制")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class ShiftType : DataEntity
    {
        /// <summary>
        /// Code is both Required and NotDuplicate, so shift types are identified by code. Name
        /// carries no NotDuplicate attribute.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<ShiftType>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<ShiftType>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class ShiftTypeConfig : EntityConfig<ShiftType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_SHIFT_TYPE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 班次：班制中的一段上班时间，只用时间部分
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("班次")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class Shift : DataEntity
    {
        /// <summary>
        /// ShiftTypeId is a non-nullable double and the getter casts GetRefId to double, so every
        /// shift belongs to exactly one shift type. ShiftTypeController.GetShifts(double) filters
        /// on this id.
        /// </summary>
        [Label("班制")]
        public static readonly IRefIdProperty ShiftTypeIdProperty = P<Shift>.RegisterRefId(e => e.ShiftTypeId, ReferenceType.Normal);
        public double ShiftTypeId
        {
            get { return (double)GetRefId(ShiftTypeIdProperty); }
            set { SetRefId(ShiftTypeIdProperty, value); }
        }
        /// <summary>
        /// Navigation side of the same reference, tied to ShiftTypeIdProperty by RegisterRef.
        /// </summary>
        public static readonly RefEntityProperty<ShiftType> ShiftTypeProperty = P<Shift>.RegisterRef(e => e.ShiftType, ShiftTypeIdProperty);
        public ShiftType ShiftType
        {
            get { return GetRefEntity(ShiftTypeProperty); }
            set { SetRefEntity(ShiftTypeProperty, value); }
        }

        /// <summary>
        /// Unlike ShiftType.Code, this code has no NotDuplicate attribute, so the attributes do not
        /// stop two shifts from sharing a code.
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<string> CodeProperty = P<Shift>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<Shift>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// ShiftTypeController.GetTime reads these values only through ToString("HHmm"), so the
        /// date part plays no role there. GetShifts(double) sorts on the full DateTime, though, so
        /// shifts with different dates sort by date first.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<Shift>.Register(e => e.BeginTime);
        public DateTime BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<Shift>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间在次日（跨天班次）
        /// </summary>
        [Label("是否跨天")]
        public static readonly Property<bool> IsOverDayProperty = P<Shift>.Register(e => e.IsOverDay);
        /// <summary>
        /// GetTime does not read this flag. It decides whether an interval crosses midnight from
        /// the begin and end times alone.
        /// </summary>
        public bool IsOverDay
        {
            get { return GetProperty(IsOverDayProperty); }
            set { SetProperty(IsOverDayProperty, value); }
        }
    }

    internal class ShiftConfig : EntityConfig<Shift>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_SHIFT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 班次中的休息时间
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("班次休息")]
    public class ShiftRest : DataEntity
    {
        /// <summary>
        /// Non-nullable id of the owning shift. GetAllShiftRestsByShiftIds selects rests by this
        /// column, and ShiftRest, unlike Shift, has no CriteriaQuery or QueryMembers attribute.
        /// </summary>
        [Label("班次")]
        public static readonly IRefIdProperty ShiftIdProperty = P<ShiftRest>.RegisterRefId(e => e.ShiftId, ReferenceType.Normal);
        public double ShiftId
        {
            get { return (double)GetRefId(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }
        public static readonly RefEntityProperty<Shift> ShiftProperty = P<ShiftRest>.RegisterRef(e => e.Shift, ShiftIdProperty);
        public Shift Shift
        {
            get { return GetRefEntity(ShiftProperty); }
            set { SetRefEntity(ShiftProperty, value); }
        }

        /// <summary>
        /// As with the shift times, GetTime uses only the HHmm part of these values when it places
        /// a break relative to the shift's BeginTime.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<ShiftRest>.Register(e => e.BeginTime);
        public DateTime BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<ShiftRest>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
    }

    internal class ShiftRestConfig : EntityConfig<ShiftRest>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_SHIFT_REST").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
