/*
 * Defines a calendar scheme and its weekly rules. A scheme carries a unique, required code, a
 * required name, a default flag and an enabled flag, and owns a list of week rows. Each row names
 * a shift type, a date from which it applies and seven day flags. The two config classes map the
 * entities to RES_CALENDAR_SCHEME and RES_CALENDAR_SCHEME_WEEK with all their properties, and turn
 * on phantoms for both.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.Resources.CalendarSchemes
{
    /// <summary>
    /// 日历方案：按周规则（自生效日期起，每周哪几天用哪个班制）给出工作日历
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("日历方案")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class CalendarScheme : DataEntity
    {
        /// <summary>
        /// Required and NotDuplicate both apply, so saving a scheme with an empty code, or with a
        /// code another scheme already has, fails validation.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<CalendarScheme>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<CalendarScheme>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 是否默认方案：没有指定方案的资源使用默认方案
        /// </summary>
        [Label("是否默认")]
        public static readonly Property<YesNo> IsDefaultProperty = P<CalendarScheme>.Register(e => e.IsDefault);
        /// <summary>
        /// Uses the YesNo enum rather than bool, unlike IsEnable below, so code comparing it must
        /// use the enum members.
        /// </summary>
        public YesNo IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        [Label("是否启用")]
        public static readonly Property<bool> IsEnableProperty = P<CalendarScheme>.Register(e => e.IsEnable);
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// 周规则
        /// </summary>
        [Label("周规则")]
        public static readonly ListProperty<EntityList<CalendarSchemeWeek>> SchemeWeeksProperty = P<CalendarScheme>.RegisterList(e => e.SchemeWeeks);
        /// <summary>
        /// Week rows are fetched through GetLazyList, and the property has no setter, so rows are
        /// changed through the returned list.
        /// </summary>
        public EntityList<CalendarSchemeWeek> SchemeWeeks
        {
            get { return GetLazyList(SchemeWeeksProperty); }
        }
    }

    internal class CalendarSchemeConfig : EntityConfig<CalendarScheme>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_CALENDAR_SCHEME").MapAllProperties();
            // Enabled for both the scheme and the week tables, so the parent and its child rows
            // use the same phantom setting.
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 日历方案的周规则：自生效日期起，勾选的星期几使用该班制
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("日历方案周规则")]
    public class CalendarSchemeWeek : DataEntity
    {
        /// <summary>
        /// Parent reference: each week row belongs to one scheme and is reached through that
        /// scheme's SchemeWeeks list.
        /// </summary>
        [Label("日历方案")]
        public static readonly IRefIdProperty CalendarSchemeIdProperty = P<CalendarSchemeWeek>.RegisterRefId(e => e.CalendarSchemeId, ReferenceType.Parent);
        public double CalendarSchemeId
        {
            get { return (double)GetRefId(CalendarSchemeIdProperty); }
            set { SetRefId(CalendarSchemeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CalendarScheme> CalendarSchemeProperty = P<CalendarSchemeWeek>.RegisterRef(e => e.CalendarScheme, CalendarSchemeIdProperty);
        public CalendarScheme CalendarScheme
        {
            get { return GetRefEntity(CalendarSchemeProperty); }
            set { SetRefEntity(CalendarSchemeProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so every week row carries a start date rather than an empty one.
        /// </summary>
        [Label("生效日期")]
        public static readonly Property<DateTime> ActiveDateProperty = P<CalendarSchemeWeek>.Register(e => e.ActiveDate);
        public DateTime ActiveDate
        {
            get { return GetProperty(ActiveDateProperty); }
            set { SetProperty(ActiveDateProperty, value); }
        }

        /// <summary>
        /// A Normal reference, unlike the Parent reference above, so the shift type is shared and
        /// not owned by the row.
        /// </summary>
        [Label("班制")]
        public static readonly IRefIdProperty ShiftTypeIdProperty = P<CalendarSchemeWeek>.RegisterRefId(e => e.ShiftTypeId, ReferenceType.Normal);
        /// <summary>
        /// Cast from the stored reference id to double, the key type used across these entities.
        /// </summary>
        public double ShiftTypeId
        {
            get { return (double)GetRefId(ShiftTypeIdProperty); }
            set { SetRefId(ShiftTypeIdProperty, value); }
        }
        public static readonly RefEntityProperty<ShiftType> ShiftTypeProperty = P<CalendarSchemeWeek>.RegisterRef(e => e.ShiftType, ShiftTypeIdProperty);
        public ShiftType ShiftType
        {
            get { return GetRefEntity(ShiftTypeProperty); }
            set { SetRefEntity(ShiftTypeProperty, value); }
        }

        /// <summary>
        /// The seven day flags are independent: a row with Mon, Wed and Fri true covers three
        /// weekdays, and a row with all seven false covers none.
        /// </summary>
        [Label("周一")]
        public static readonly Property<bool> MonProperty = P<CalendarSchemeWeek>.Register(e => e.Mon);
        public bool Mon { get { return GetProperty(MonProperty); } set { SetProperty(MonProperty, value); } }

        [Label("周二")]
        public static readonly Property<bool> TueProperty = P<CalendarSchemeWeek>.Register(e => e.Tue);
        public bool Tue { get { return GetProperty(TueProperty); } set { SetProperty(TueProperty, value); } }

        [Label("周三")]
        public static readonly Property<bool> WedProperty = P<CalendarSchemeWeek>.Register(e => e.Wed);
        public bool Wed { get { return GetProperty(WedProperty); } set { SetProperty(WedProperty, value); } }

        [Label("周四")]
        public static readonly Property<bool> ThuProperty = P<CalendarSchemeWeek>.Register(e => e.Thu);
        public bool Thu { get { return GetProperty(ThuProperty); } set { SetProperty(ThuProperty, value); } }

        [Label("周五")]
        public static readonly Property<bool> FriProperty = P<CalendarSchemeWeek>.Register(e => e.Fri);
        public bool Fri { get { return GetProperty(FriProperty); } set { SetProperty(FriProperty, value); } }

        [Label("周六")]
        public static readonly Property<bool> SatProperty = P<CalendarSchemeWeek>.Register(e => e.Sat);
        public bool Sat { get { return GetProperty(SatProperty); } set { SetProperty(SatProperty, value); } }

        [Label("周日")]
        public static readonly Property<bool> SunProperty = P<CalendarSchemeWeek>.Register(e => e.Sun);
        public bool Sun { get { return GetProperty(SunProperty); } set { SetProperty(SunProperty, value); } }
    }

    /// <summary>
    /// Both configs here name their table explicitly, so renaming the class does not change the
    /// table it maps to.
    /// </summary>
    internal class CalendarSchemeWeekConfig : EntityConfig<CalendarSchemeWeek>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_CALENDAR_SCHEME_WEEK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
