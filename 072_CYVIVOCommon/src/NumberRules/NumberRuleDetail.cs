/*
 * Stores one segment of a numbering rule: the algorithm segment it uses, that algorithm's config
 * text, an optional regular expression, a length of at least 1 and a key flag. It is a child of
 * NumberRule through RuleId and holds a strong reference to NumberSegment, whose AlgorithmClass it
 * exposes read-only as a view property. Changing the segment clears Config, since
 * NumberRuleController parses that text into the config type of the segment's algorithm.
 */
namespace CYVIVO.Common.NumberRules
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 编码规则明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("编码规则明细")]
    public class NumberRuleDetail : DataEntity
    {
        public NumberRuleDetail()
        {
            // New details start at length 1, the smallest value MinValue allows.
            this.Length = 1;
        }

        #region 属性
        /// <summary>
        /// 编码长度
        /// </summary>
        [Required]
        [MinValue(1)]
        [Label("编码长度")]
        public static readonly Property<int> LengthProperty = P<NumberRuleDetail>.Register(e => e.Length, new PropertyMetadata<int>());
        public int Length
        {
            get { return this.GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        /// <summary>
        /// 正则表达式
        /// </summary>
        [Label("正则表达式")]
        [MaxLength(1000)]
        public static readonly Property<string> RegularProperty = P<NumberRuleDetail>.Register(e => e.Regular);
        public string Regular
        {
            get { return this.GetProperty(RegularProperty); }
            set { SetProperty(RegularProperty, value); }
        }

        /// <summary>
        /// 配置
        /// </summary>
        [Required]
        [Label("配置")]
        [MaxLength(2000)]
        public static readonly Property<string> ConfigProperty = P<NumberRuleDetail>.Register(e => e.Config);
        /// <summary>
        /// NumberRuleController passes this text to the algorithm config's Initialize, and it is
        /// Required, so a detail must have one.
        /// </summary>
        public string Config
        {
            get { return this.GetProperty(ConfigProperty); }
            set { SetProperty(ConfigProperty, value); }
        }

        /// <summary>
        /// 编码段名称
        /// </summary>
        [Label("编码段算法名称")]
        public static readonly IRefIdProperty SegmentIdProperty = P<NumberRuleDetail>.RegisterRefId(e => e.SegmentId, ReferenceType.Strong);
        public double SegmentId
        {
            get { return (double)GetRefId(SegmentIdProperty); }
            set { SetRefId(SegmentIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberSegment> SegmentProperty = P<NumberRuleDetail>.RegisterRef(e => e.Segment, SegmentIdProperty);
        public NumberSegment Segment
        {
            get { return GetRefEntity(SegmentProperty); }
            set { SetRefEntity(SegmentProperty, value); }
        }

        [Label("编码段算法类")]
        [MaxLength(200)]
        public static readonly Property<string> AlgorithmClassProperty = P<NumberRuleDetail>.RegisterView(e => e.AlgorithmClass, p=>p.Segment.AlgorithmClass);
        public string AlgorithmClass
        {
            get { return this.GetProperty(AlgorithmClassProperty); }
        }

        [Label("序列主键")]
        public static readonly Property<bool> IsKeyProperty = P<NumberRuleDetail>.Register(e => e.IsKey);
        /// <summary>
        /// Key details are generated first in NumberRuleController.GenerateSegment, and their first
        /// values form the KeySegment given to non-key details.
        /// </summary>
        public bool IsKey
        {
            get { return GetProperty(IsKeyProperty); }
            set { SetProperty(IsKeyProperty, value); }
        }

        /// <summary>
        /// 编码规则编码
        /// </summary>
        [Label("编码规则编码")]
        public static readonly IRefIdProperty RuleIdProperty = P<NumberRuleDetail>.RegisterRefId(e => e.RuleId, ReferenceType.Parent);
        /// <summary>
        /// A parent reference tying this detail to its owning rule, whose DetailList the controller
        /// iterates.
        /// </summary>
        public double RuleId
        {
            get { return (double)GetRefId(RuleIdProperty); }
            set { SetRefId(RuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> RuleProperty = P<NumberRuleDetail>.RegisterRef(e => e.Rule, RuleIdProperty);
        public NumberRule Rule
        {
            get { return this.GetRefEntity(RuleProperty); }
            set { this.SetRefEntity(RuleProperty, value); }
        }
        #endregion

        #region 事件
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only a Segment change resets Config, and the NewValue/OldValue check keeps Config
            // when the same segment object is assigned again.
            if (e.Property == SegmentProperty)
            {
                if(e.NewValue != e.OldValue)
                  Config = null;
            }
        }
        #endregion
    }
}
