/*
 * Holiday is a named, persisted span from BeginDate to EndDate stored in RES_HOLIDAY. HolidayInfo
 * is a plain, settable copy of the same five fields, which HolidayController fills from it for
 * scheduling.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Holidays
{
    /// <summary>
    /// 法定假期：开始日期到结束日期（含）不上班
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("法定假期")]
    [DisplayMember("Name")]
    public class Holiday : DataEntity
    {
        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<Holiday>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("开始日期")]
        public static readonly Property<DateTime> BeginDateProperty = P<Holiday>.Register(e => e.BeginDate);
        /// <summary>
        /// A DateTime, so any time-of-day part takes part in the overlap comparison that
        /// HolidayController runs.
        /// </summary>
        public DateTime BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        [Label("结束日期")]
        public static readonly Property<DateTime> EndDateProperty = P<Holiday>.Register(e => e.EndDate);
        /// <summary>
        /// The end is inclusive, so a one-day holiday has EndDate equal to BeginDate.
        /// </summary>
        public DateTime EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<Holiday>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    internal class HolidayConfig : EntityConfig<Holiday>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_HOLIDAY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 排程用的假期信息（不跟踪变更的轻量副本）
    /// </summary>
    [Serializable]
    public class HolidayInfo
    {
        /// <summary>
        /// Id is copied from the entity's Id. A HolidayInfo is a separate object with plain
        /// properties, so editing it does not change the Holiday it came from.
        /// </summary>
        public double Id { get; set; }
        public string Name { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Remark { get; set; }
    }
}
