/*
 * A persisted record that keeps one sequence per calendar date, stored in table SEQ_DATE with
 * phantom and timestamp support enabled. A duplicate rule makes each pair of rule detail id and
 * date unique, so every detail has at most one record per day.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
    [RootEntity]
    [DisplayMember("Date")]
    [Label("日期序列日志")]
    [Serializable]
    public class DateSequence : SequenceBase
    {
        public DateSequence()
        {
            // A new record defaults to today's date with the time part at midnight.
            Date = DateTime.Today;
        }

        /// <summary>
        /// Required, and stored as a date only, so records for the same day compare equal.
        /// </summary>
        [Required]
        public static readonly Property<DateTime> DateProperty = P<DateSequence>.Register(
            e => e.Date, new PropertyMetadata<DateTime> { DateTimePart = DateTimePart.DateOnly });

        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }
    }

    internal class DateSequenceConfig : EntityConfig<DateSequence>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SEQ_DATE").MapAllProperties();
            // Phantom support and the timestamp are turned on for this table in addition to the
            // plain property mapping.
            Meta.EnablePhantoms();
            Meta.EnableTimeStamp();
        }
    }

    public class DateSequenceNotDuplicateRule : NotDuplicateRule<DateSequence>
    {
        public DateSequenceNotDuplicateRule()
        {
            // The uniqueness key is the detail id together with the date; only the pair must be
            // distinct.
            Properties.Add(DateSequence.DetailIdProperty);
            Properties.Add(DateSequence.DateProperty);
            MessageBuilder = e =>
            {
                var seq = e as DateSequence;
                // The message shows the date as yyyy-MM-dd alongside the detail id.
                return "日期：{0} 和 编码规则明细Id：{1} 不能重复".L10nFormat(seq.Date.ToString("yyyy-MM-dd"), seq.DetailId);
            };
        }
    }
}
