using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
    //Begin WriteCustomCode
    //End WriteCustomCode

    /// <summary>
    /// 运行设置
    /// </summary>
    [Serializable]
    //Begin EntityAttributes
    [RootEntity]
    [Label("运行设置")]
    //End EntityAttributes
    public class WaveRuleRunSetting : DataEntity
    {
        //Begin WriteCustomCode1
        //End WriteCustomCode1

        #region Properties

        #region IsSow
        /// <summary>
        /// Gets or sets 是否播种
        /// </summary>
        /// <value>The is sow.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public bool IsSow
        {
            // The value is kept in the registered managed property, so rules and mapping see the
            // same value as this accessor.
            get { return GetProperty(IsSowProperty); }
            set { SetProperty(IsSowProperty, value); }
        }

        /// <summary>
        /// 是否播种
        /// </summary>
        [Label("是否播种")]
        public static readonly Domain.Property<bool> IsSowProperty = P<WaveRuleRunSetting>.Register(e => e.IsSow);
        #endregion IsSow

        #region WaveQtyUpLimit
        /// <summary>
        /// Gets or sets 生成波次数上限
        /// </summary>
        /// <value>The wave qty up limit.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public int WaveQtyUpLimit
        {
            // Must be at least 1 and is required, per the attributes on WaveQtyUpLimitProperty.
            // Zero or a negative value fails validation rather than meaning no limit.
            get { return GetProperty(WaveQtyUpLimitProperty); }
            set { SetProperty(WaveQtyUpLimitProperty, value); }
        }

        /// <summary>
        /// 生成波次数上限
        /// </summary>
        [Required]
        [MinValue((object)1)]
        [Label("生成波次数上限")]
        public static readonly Domain.Property<int> WaveQtyUpLimitProperty = P<WaveRuleRunSetting>.Register(e => e.WaveQtyUpLimit);
        #endregion WaveQtyUpLimit

        #region RunInterval
        /// <summary>
        /// Gets or sets 运行间隔(Min)
        /// </summary>
        /// <value>The run interval.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public int RunInterval
        {
            // Given in minutes and must be at least 1. A value of 15 means one run every fifteen
            // minutes.
            get { return GetProperty(RunIntervalProperty); }
            set { SetProperty(RunIntervalProperty, value); }
        }

        /// <summary>
        /// 运行间隔(Min)
        /// </summary>
        [Required]
        [MinValue((object)1)]
        [Label("运行间隔(Min)")]
        public static readonly Domain.Property<int> RunIntervalProperty = P<WaveRuleRunSetting>.Register(e => e.RunInterval);
        #endregion RunInterval

        #region RunningTime1
        /// <summary>
        /// Gets or sets 运行时段1
        /// </summary>
        /// <value>The running time1.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public DateTime RunningTime1
        {
            // Start of the running window. Together with RunningTime2 it is checked by
            // WaveRuleRunSettingRunningTimeRule, which rejects a start later than the end.
            get { return GetProperty(RunningTime1Property); }
            set { SetProperty(RunningTime1Property, value); }
        }

        /// <summary>
        /// 运行时段1
        /// </summary>
        [Required]
        [Label("运行时段1")]
        public static readonly Domain.Property<DateTime> RunningTime1Property = P<WaveRuleRunSetting>.Register(e => e.RunningTime1);
        #endregion RunningTime1

        #region RunningTime2
        /// <summary>
        /// Gets or sets 运行时段2
        /// </summary>
        /// <value>The running time2.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public DateTime RunningTime2
        {
            // End of the running window. It must not be earlier than RunningTime1 when the entity
            // is added or updated.
            get { return GetProperty(RunningTime2Property); }
            set { SetProperty(RunningTime2Property, value); }
        }

        /// <summary>
        /// 运行时段2
        /// </summary>
        [Required]
        [Label("运行时段2")]
        public static readonly Domain.Property<DateTime> RunningTime2Property = P<WaveRuleRunSetting>.Register(e => e.RunningTime2);
        #endregion RunningTime2

        #region SowType
        /// <summary>
        /// Gets or sets 播种类型
        /// </summary>
        /// <value>The type of the sow.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public SowType SowType
        {
            // Required even when IsSow is false, since no attribute ties the requirement to IsSow.
            get { return GetProperty(SowTypeProperty); }
            set { SetProperty(SowTypeProperty, value); }
        }

        /// <summary>
        /// 播种类型
        /// </summary>
        [Required]
        [Label("播种类型")]
        public static readonly Domain.Property<SowType> SowTypeProperty = P<WaveRuleRunSetting>.Register(e => e.SowType);
        #endregion SowType

        #region WaveRule

        /// <summary>
        /// Defines the property indicates the ref id <see cref="WaveRuleId" />.
        /// </summary>
        public static readonly IRefIdProperty WaveRuleIdProperty = P<WaveRuleRunSetting>.RegisterRefId(e => e.WaveRuleId);

        /// <summary>
        /// Gets or sets 波次规则ID
        /// </summary>
        /// <value>The wave rule id.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public double WaveRuleId
        {
            // The ref id is held as a double, so the value from GetRefId is cast back to double
            // here. It is the key of the owning WaveRule.
            get { return (double)GetRefId(WaveRuleIdProperty); }
            set { SetRefId(WaveRuleIdProperty, value); }
        }

        /// <summary>
        /// Defines the property indicates the ref entity <see cref="WaveRule" />.
        /// </summary>
        public static readonly RefEntityProperty<WaveRule> WaveRuleProperty = P<WaveRuleRunSetting>.RegisterRef(e => e.WaveRule, WaveRuleIdProperty);

        /// <summary>
        /// Gets or sets 波次规则
        /// </summary>
        /// <value>The wave rule.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public WaveRule WaveRule
        {
            // Reads the referenced WaveRule through WaveRuleProperty, which was registered against
            // WaveRuleIdProperty, so the entity and its id describe the same reference.
            get { return GetRefEntity(WaveRuleProperty); }
            set { SetRefEntity(WaveRuleProperty, value); }
        }

        #endregion WaveRule

        #region TurnOverRule

        /// <summary>
        /// Defines the property indicates the ref id <see cref="TurnOverRuleId" />.
        /// </summary>
        [Label("波次周转规则")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<WaveRuleRunSetting>.RegisterRefId(e => e.TurnOverRuleId);

        /// <summary>
        /// Gets or sets 波次周转规则ID
        /// </summary>
        /// <value>The turn over rule id.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public double TurnOverRuleId
        {
            // Holds the key of the rotation rule used when waves are generated. It carries no
            // Required attribute, unlike the scalar settings.
            get { return (double)GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }

        /// <summary>
        /// Defines the property indicates the ref entity <see cref="TurnOverRule" />.
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<WaveRuleRunSetting>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);

        /// <summary>
        /// Gets or sets 波次周转规则
        /// </summary>
        /// <value>The turn over rule.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public TurnOverRule TurnOverRule
        {
            // Backed by TurnOverRuleIdProperty. Setting the entity and setting the id both change
            // the same reference.
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        #endregion TurnOverRule

        #region AssignRule

        /// <summary>
        /// Defines the property indicates the ref id <see cref="AssignRuleId" />.
        /// </summary>
        [Label("波次分配规则")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<WaveRuleRunSetting>.RegisterRefId(e => e.AssignRuleId);

        /// <summary>
        /// Gets or sets 波次分配规则ID
        /// </summary>
        /// <value>The assign rule id.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public double AssignRuleId
        {
            // Holds the key of the allocation rule. Like TurnOverRuleId it is a double and has no
            // Required attribute.
            get { return (double)GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }

        /// <summary>
        /// Defines the property indicates the ref entity <see cref="AssignRule" />.
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<WaveRuleRunSetting>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);

        /// <summary>
        /// Gets or sets 波次分配规则
        /// </summary>
        /// <value>The assign rule.</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public AssignRule AssignRule
        {
            // Backed by AssignRuleIdProperty, so the entity and its id refer to the same
            // allocation rule.
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        #endregion AssignRule

        #region SowFineness
        /// <summary>
        /// Gets or sets 播种细度
        /// </summary>
        /// <value>SowFineness</value>
        //Begin PropertyAttributes
        //End PropertyAttributes
        public SowFineness SowFineness
        {
            // Required sowing detail level. Like SowType it must be set even when seeding is off.
            get { return GetProperty(SowFinenessProperty); }
            set { SetProperty(SowFinenessProperty, value); }
        }

        /// <summary>
        /// 播种细度
        /// </summary>
        [Required]
        [Label("播种细度")]
        public static readonly Domain.Property<SowFineness> SowFinenessProperty = P<WaveRuleRunSetting>.Register(e => e.SowFineness);
        #endregion SowFineness

        #endregion Properties

        //Begin CustomEntityMembers
        //End CustomEntityMembers
    }

    //Begin WriteCustomCode2
    //End WriteCustomCode2

    //Begin CustomNamespace
    //End CustomNamespace
}
