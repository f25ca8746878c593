/*
 * Defines a stored root entity for a special working period of one resource on one date, together
 * with its table mapping. Each row holds a resource id, the date, the start and end as hour
 * numbers within that day, an overtime flag, a time type, a rest flag and a description. The
 * resource is a plain number property, not a registered reference, so there is no entity
 * navigation to the resource. SpecialTimeController reads these rows by date window.
 */
using System;
using CYVIVO.APS.Common.ShiftTypes;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.SpecialTimes
{
    /// <summary>
    /// 资源特别时段：某资源某一天的工作时段，替代日历方案当天的班次；
    /// IsReset 的记录表示当天整天休息。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("特别时段")]
    public partial class SpecialTime : DataEntity
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        [Label("资源")]
        public static readonly Property<double> WipResourceIdProperty = P<SpecialTime>.Register(e => e.WipResourceId);
        /// <summary>
        /// This is a plain double with no reference registration, so no referenced entity can be
        /// loaded from it.
        /// </summary>
        public double WipResourceId
        {
            get { return GetProperty(WipResourceIdProperty); }
            set { SetProperty(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> SpecialDateProperty = P<SpecialTime>.Register(e => e.SpecialDate);
        /// <summary>
        /// SpecialTimeController compares this value against bounds cut to midnight. A SpecialDate
        /// stored at 08:00 on the last day of a window is later than that day's midnight bound, so
        /// it is left out. Storing only the date part keeps range queries complete.
        /// </summary>
        public DateTime SpecialDate
        {
            get { return GetProperty(SpecialDateProperty); }
            set { SetProperty(SpecialDateProperty, value); }
        }

        /// <summary>
        /// 开始时间（当天的小时数）
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<double> StartHourProperty = P<SpecialTime>.Register(e => e.StartHour);
        /// <summary>
        /// Hours are doubles, so a fraction carries the minutes: 8.5 means 08:30.
        /// </summary>
        public double StartHour
        {
            get { return GetProperty(StartHourProperty); }
            set { SetProperty(StartHourProperty, value); }
        }

        /// <summary>
        /// 结束时间（当天的小时数）
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<double> EndHourProperty = P<SpecialTime>.Register(e => e.EndHour);
        public double EndHour
        {
            get { return GetProperty(EndHourProperty); }
            set { SetProperty(EndHourProperty, value); }
        }

        /// <summary>
        /// 是否加班
        /// </summary>
        [Label("加班")]
        public static readonly Property<bool> IsOTProperty = P<SpecialTime>.Register(e => e.IsOT);
        public bool IsOT
        {
            get { return GetProperty(IsOTProperty); }
            set { SetProperty(IsOTProperty, value); }
        }

        /// <summary>
        /// 时段所属日
        /// </summary>
        [Label("时段类型")]
        public static readonly Property<TypeOfTime> TypeOfTimeProperty = P<SpecialTime>.Register(e => e.TypeOfTime);
        public TypeOfTime TypeOfTime
        {
            get { return GetProperty(TypeOfTimeProperty); }
            set { SetProperty(TypeOfTimeProperty, value); }
        }

        /// <summary>
        /// 重置为休息
        /// </summary>
        [Label("休息")]
        public static readonly Property<bool> IsResetProperty = P<SpecialTime>.Register(e => e.IsReset);
        public bool IsReset
        {
            get { return GetProperty(IsResetProperty); }
            set { SetProperty(IsResetProperty, value); }
        }

        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        public static readonly Property<string> DescriptionProperty = P<SpecialTime>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
    }

    internal class SpecialTimeConfig : EntityConfig<SpecialTime>
    {
        protected override void ConfigMeta()
        {
            // Every registered property maps to APS_SPECIAL_TIME, and data sync is left at its
            // default here.
            Meta.MapTable("APS_SPECIAL_TIME").MapAllProperties();
        }
    }
}
