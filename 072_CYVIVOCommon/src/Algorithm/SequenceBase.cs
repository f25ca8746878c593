/*
 * Abstract persisted counter row. CurrentValue is the next value to hand out. DetailId and Detail
 * point to the NumberRuleDetail whose Length controls formatting, and LockTime starts as the local
 * time of construction.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Common.Algorithm
{
    [Serializable, RootEntity, DisplayMember("CurrentValue")]
    public abstract class SequenceBase : DataEntity
    {
        public SequenceBase()
        {
            LockTime = DateTime.Now;
        }
        /// <summary>
        /// Changed in the database by SequenceAlgorithm.GetSeqValue, not through this setter, when
        /// values are reserved.
        /// </summary>
        [Required, Label("当前值")]
        public static readonly Property<int> CurrentValueProperty = P<SequenceBase>.Register(e => e.CurrentValue);
        public int CurrentValue
        {
            get { return GetProperty(CurrentValueProperty); }
            set { SetProperty(CurrentValueProperty, value); }
        }

        /// <summary>
        /// ConvertValue reads Detail.Length through this reference, so a row needs a valid detail
        /// before any value can be formatted.
        /// </summary>
        [Required, Label("编码规则明细")]
        public static readonly IRefIdProperty DetailIdProperty = P<SequenceBase>.RegisterRefId(e => e.DetailId, ReferenceType.None);
        public static readonly RefEntityProperty<NumberRuleDetail> DetailProperty = P<SequenceBase>.RegisterRef(e => e.Detail, DetailIdProperty);
        public double DetailId
        {
            get { return (double)GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }
        public NumberRuleDetail Detail
        {
            get { return GetRefEntity(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }
        [Label("上锁时间")]
        public static readonly Property<DateTime> LockTimeProperty = P<SequenceBase>.Register(e => e.LockTime, new PropertyMetadata<DateTime>());
        public DateTime LockTime
        {
            get { return GetProperty(LockTimeProperty); }
            set { SetProperty(LockTimeProperty, value); }
        }
    }
}
