/*
 * Holds the settings of one control chart as a serializable root entity, found through
 * ControlChartRuleCriteria. The settings cover which run rules are switched on and the K threshold
 * each one uses, how subgroups are sized and picked, how the standard deviation is estimated,
 * optional hand-entered centre, spread and limit values, Cpk grading thresholds, and how readings
 * outside the spec limits are shown or dropped. Each value is kept in a static Property<T>
 * descriptor registered through P<ControlChartRule>.Register, and each CLR property only forwards
 * to GetProperty or SetProperty with that descriptor. The constructor fills in the eight K
 * thresholds, the subgroup selection mode, the deviation estimator and the three Cpk tiers, and
 * leaves every other value as it is.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ControlChartRuleCriteria))]
    [Label("控制图规则")]
    [DisplayMember("Code")]
    public class ControlChartRule : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlChartRule()
            : base()
        {
           
            // Filling in every K threshold lets a maintainer switch a rule on without also having
            // to enter its K. Read against the labels, the first four defaults mean: one point
            // beyond 3 standard deviations, 9 points in a row on one side of the centre line, 6
            // points in a row rising or falling, and 14 points in a row alternating up and down.
            // Each default lies inside its property's MinValue/MaxValue range. The on/off switches
            // for the rules are not set here.
            this.OutOfControlLineK = 3;
            this.ContinuousSideCenterLineK =  9;
            this.ContinuousUpOrDownK = 6;
            this.ContinuousStaggeredK = 14;
            // For the "K of K+1" rules, K is the number of points that must match and K+1 is the
            // size of the window. SideInAK = 2 flags 2 out of 3 consecutive points beyond 2σ on
            // the same side. SideOutCK = 4 flags 4 out of 5 consecutive points beyond 1σ on the
            // same side.
            this.SideInAK = 2;
            this.SideOutCK = 4;
            // With these defaults, 15 consecutive points all within 1σ (on either side) trigger
            // the inner-band rule, and 8 consecutive points all farther than 1σ (on either side)
            // trigger the outer-band rule.
            this.ContinuousSideInCK = 15;
            this.ContinuousSideOutCK = 8;
            // The full namespace is needed here. Inside the class, the simple name GetGroupMode
            // resolves to the property. Because that property's type is Nullable<GetGroupMode>,
            // which differs from the enum type, C# does not fall back to the enum, so
            // GetGroupMode.GetEndSubGroups alone would not compile.
            this.GetGroupMode = CYVIVO.SPC.ControlChartRules.GetGroupMode.GetEndSubGroups; // 默认按取最近n个子组
            // No qualification is needed here, unlike the line above. The EstimateStdDeviation
            // property has exactly the enum type of the same name, so C# lets the name refer to
            // the type when a member of the enum is accessed.
            this.EstimateStdDeviation = EstimateStdDeviation.SbarEstimateStdDeviation; // 默认用S/C4估计标准差
            // Convert.ToDecimal(double) rounds to 15 significant digits, so each value arrives as
            // exactly 1.67m, 1.33m and 1.00m rather than the nearest binary double. The three
            // tiers descend from High to Mid to Low. For example, a Cpk of 1.40 is above Mid but
            // below High.
            this.CpkHigh = Convert.ToDecimal(1.67);
            this.CpkMid = Convert.ToDecimal(1.33);
            this.CpkLow = Convert.ToDecimal(1.00);
        }

        /// <summary>
        /// 编码。用于显示
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        [MaxLength(25)]
        public static readonly Property<String> CodeProperty = P<ControlChartRule>.Register(e => e.Code);
        /// <summary>
        /// Code must be present and unique across rules, and at most 25 characters long. The
        /// class-level DisplayMember attribute points at this property.
        /// </summary>
        public String Code
        {
            // Every accessor in the class follows this pattern. It reads and writes through the
            // static descriptor instead of a backing field, so the validation attributes sit on
            // the descriptor and not on the CLR property.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 控制图类型（X-bar图、P图等）
        /// </summary>
        [Required]
        [Label("控制图类型")]
        public static readonly Property<String> TypeProperty = P<ControlChartRule>.Register(e => e.Type);
        /// <summary>
        /// Type is required but is a plain string rather than an enum. No attribute limits it to a
        /// fixed set of chart kinds, and it has no MaxLength.
        /// </summary>
        public String Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("规则名称")]
        [MaxLength(25)]
        public static readonly Property<String> NameProperty = P<ControlChartRule>.Register(e => e.Name);
        /// <summary>
        /// Name is also required, unique and capped at 25 characters, so two rules cannot share a
        /// name even when their codes differ.
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 是否自定义变量
        /// </summary>
        [Label("自定义变量")]
        public static readonly Property<Boolean> VariableProperty = P<ControlChartRule>.Register(e => e.Variable);
        public Boolean Variable
        {
            get { return GetProperty(VariableProperty); }
            set { SetProperty(VariableProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(25)]
        public static readonly Property<String> RemarkProperty = P<ControlChartRule>.Register(e => e.Remark);
        /// <summary>
        /// Remark is optional, but it has the same 25-character cap as Code and Name.
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 抽样频率  1组/
        /// </summary>
        [Label("抽样频率  1组/")]
        [MinValue(1)]
        [MaxValue(10000)]
        public static readonly Property<Int32?> FrequencyProperty = P<ControlChartRule>.Register(e => e.Frequency);
        /// <summary>
        /// Frequency is nullable, and its attributes bound any value it holds to 1 through 10000.
        /// </summary>
        public Int32? Frequency
        {
            get { return GetProperty(FrequencyProperty); }
            set { SetProperty(FrequencyProperty, value); }
        }

        /// <summary>
        /// 子组容量
        /// </summary>
        [Label("子组容量")]
        [MinValue(1)]
        public static readonly Property<Int32?> SubGroupSizeProperty = P<ControlChartRule>.Register(e => e.SubGroupSize);
        /// <summary>
        /// SubGroupSize must be at least 1 and has no upper bound. A size of 1 means one reading
        /// per subgroup.
        /// </summary>
        public Int32? SubGroupSize
        {
            get { return GetProperty(SubGroupSizeProperty); }
            set { SetProperty(SubGroupSizeProperty, value); }
        }

        /// <summary>
        /// 子组数
        /// </summary>
        [Label("子组数")]
        [MinValue(1)]
        [MaxValue(200)]
        public static readonly Property<Int32?> SubGroupCountProperty = P<ControlChartRule>.Register(e => e.SubGroupCount);
        /// <summary>
        /// SubGroupCount is bounded to 1 through 200 subgroups by its attributes.
        /// </summary>
        public Int32? SubGroupCount
        {
            get { return GetProperty(SubGroupCountProperty); }
            set { SetProperty(SubGroupCountProperty, value); }
        }

        /// <summary>
        /// 子组容量一致
        /// </summary>
        [Label("子组容量一致")]
        public static readonly Property<Boolean> IsConsistentProperty = P<ControlChartRule>.Register(e => e.IsConsistent);
        /// <summary>
        /// The consistent-size choice and the inconsistent-size choice are two separate Boolean
        /// properties. The common capacity for the consistent case is held in Size, whose label
        /// reads "capacity is".
        /// </summary>
        public Boolean IsConsistent
        {
            get { return GetProperty(IsConsistentProperty); }
            set { SetProperty(IsConsistentProperty, value); }
        }

        /// <summary>
        /// 子组容量
        /// </summary>
        [Label("容量为")]
        public static readonly Property<Int32?> SizeProperty = P<ControlChartRule>.Register(e => e.Size);
        /// <summary>
        /// Size has no range attribute, unlike SubGroupSize, which requires at least 1.
        /// </summary>
        public Int32? Size
        {
            get { return GetProperty(SizeProperty); }
            set { SetProperty(SizeProperty, value); }
        }

        /// <summary>
        /// 子组容量不一致
        /// </summary>
        [Label("子组容量不一致")]
        public static readonly Property<Boolean> IsInConsistentProperty = P<ControlChartRule>.Register(e => e.IsInConsistent);
        public Boolean IsInConsistent
        {
            get { return GetProperty(IsInConsistentProperty); }
            set { SetProperty(IsInConsistentProperty, value); }
        }

        /// <summary>
        /// 是否假定容量
        /// </summary>
        [Label("是否假定容量")]
        public static readonly Property<Boolean> IsAssumedSizeProperty = P<ControlChartRule>.Register(e => e.IsAssumedSize);
        /// <summary>
        /// IsAssumedSize is a switch, and its value is stored separately in AssumedSize.
        /// </summary>
        public Boolean IsAssumedSize
        {
            get { return GetProperty(IsAssumedSizeProperty); }
            set { SetProperty(IsAssumedSizeProperty, value); }
        }

        /// <summary>
        /// 假定容量
        /// </summary>
        [Label("假定容量为")]
        public static readonly Property<Int32?> AssumedSizeProperty = P<ControlChartRule>.Register(e => e.AssumedSize);
        /// <summary>
        /// AssumedSize carries no range attribute.
        /// </summary>
        public Int32? AssumedSize
        {
            get { return GetProperty(AssumedSizeProperty); }
            set { SetProperty(AssumedSizeProperty, value); }
        }

        /// <summary>
        /// 是否使用实际容量
        /// </summary>
        [Label("使用实际子组容量")]
        public static readonly Property<Boolean> IsUseActualSizeProperty = P<ControlChartRule>.Register(e => e.IsUseActualSize);
        /// <summary>
        /// IsUseActualSize is a third independent flag next to IsAssumedSize. The unequal-size
        /// choices are stored as separate Booleans rather than as one enum.
        /// </summary>
        public Boolean IsUseActualSize
        {
            get { return GetProperty(IsUseActualSizeProperty); }
            set { SetProperty(IsUseActualSizeProperty, value); }
        }

        /// <summary>
        /// 1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("1个点，距离中心线距离大于K个标准差")]
        public static readonly Property<Boolean> OutOfControlLineProperty = P<ControlChartRule>.Register(e => e.OutOfControlLine);
        /// <summary>
        /// OutOfControlLine is the switch for the single-point rule, and its threshold is in
        /// OutOfControlLineK (default 3). With the default, a point at the centre line plus 3.2σ
        /// exceeds K and is flagged, while a point at 2.9σ is not.
        /// </summary>
        public Boolean OutOfControlLine
        {
            get { return GetProperty(OutOfControlLineProperty); }
            set { SetProperty(OutOfControlLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，在中心线的同侧
        /// </summary>
        [Label("连续K点，在中心线的同侧")]
        public static readonly Property<Boolean> ContinuousSideOfCenterLineProperty = P<ControlChartRule>.Register(e => e.ContinuousSideOfCenterLine);
        /// <summary>
        /// ContinuousSideOfCenterLine is paired with ContinuousSideCenterLineK, whose name has no
        /// "Of". The default of 9 means nine consecutive points all above, or all below, the centre
        /// line.
        /// </summary>
        public Boolean ContinuousSideOfCenterLine
        {
            get { return GetProperty(ContinuousSideOfCenterLineProperty); }
            set { SetProperty(ContinuousSideOfCenterLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，连续递增或递减
        /// </summary>
        [Label("连续K点，连续递增或递减")]
        public static readonly Property<Boolean> ContinuousUpOrDownProperty = P<ControlChartRule>.Register(e => e.ContinuousUpOrDown);
        /// <summary>
        /// ContinuousUpOrDown is paired with ContinuousUpOrDownK (default 6). The rule means six
        /// successive points, each higher than the one before, or each lower.
        /// </summary>
        public Boolean ContinuousUpOrDown
        {
            get { return GetProperty(ContinuousUpOrDownProperty); }
            set { SetProperty(ContinuousUpOrDownProperty, value); }
        }

        /// <summary>
        /// 连续K点，上下交错
        /// </summary>
        [Label("连续K点，上下交错")]
        public static readonly Property<Boolean> ContinuousStaggeredProperty = P<ControlChartRule>.Register(e => e.ContinuousStaggered);
        /// <summary>
        /// ContinuousStaggered is paired with ContinuousStaggeredK (default 14). The rule means
        /// fourteen successive points whose direction flips at every step.
        /// </summary>
        public Boolean ContinuousStaggered
        {
            get { return GetProperty(ContinuousStaggeredProperty); }
            set { SetProperty(ContinuousStaggeredProperty, value); }
        }

        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        public static readonly Property<Boolean> SideInAProperty = P<ControlChartRule>.Register(e => e.SideInA);
        /// <summary>
        /// The label fixes the distance at 2σ, so only the count K can be changed, through
        /// SideInAK. With K = 2, two of any three consecutive points beyond 2σ on the same side
        /// trigger the rule.
        /// </summary>
        public Boolean SideInA
        {
            get { return GetProperty(SideInAProperty); }
            set { SetProperty(SideInAProperty, value); }
        }

        /// <summary>
        ///K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        public static readonly Property<Boolean> SideOutCProperty = P<ControlChartRule>.Register(e => e.SideOutC);
        /// <summary>
        /// The distance is fixed at 1σ, and the count comes from SideOutCK. With the default of 4,
        /// four of any five consecutive points beyond 1σ on one side trigger the rule.
        /// </summary>
        public Boolean SideOutC
        {
            get { return GetProperty(SideOutCProperty); }
            set { SetProperty(SideOutCProperty, value); }
        }

        /// <summary>
        ///连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）1个标准差以内")]
        public static readonly Property<Boolean> ContinuousSideInCProperty = P<ControlChartRule>.Register(e => e.ContinuousSideInC);
        /// <summary>
        /// "Within 1σ" applies on either side, so points may switch sides freely. With the default
        /// of 15, fifteen consecutive points all inside the band trigger the rule.
        /// </summary>
        public Boolean ContinuousSideInC
        {
            get { return GetProperty(ContinuousSideInCProperty); }
            set { SetProperty(ContinuousSideInCProperty, value); }
        }

        /// <summary>
        /// 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）大于1个标准差")]
        public static readonly Property<Boolean> ContinuousSideOutCProperty = P<ControlChartRule>.Register(e => e.ContinuousSideOutC);
        /// <summary>
        /// ContinuousSideOutC is the mirror of the inner-band rule. It needs K consecutive points
        /// all farther than 1σ on either side, with none inside the band. The default K is 8.
        /// </summary>
        public Boolean ContinuousSideOutC
        {
            get { return GetProperty(ContinuousSideOutCProperty); }
            set { SetProperty(ContinuousSideOutCProperty, value); }
        }

        /// <summary>
        /// K值 1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("K值 1个点，距离中心线距离大于K个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> OutOfControlLineKProperty = P<ControlChartRule>.Register(e => e.OutOfControlLineK);
        /// <summary>
        /// Here K counts standard deviations. In every other K property it counts points. The range
        /// is 1 to 100.
        /// </summary>
        public Int32? OutOfControlLineK
        {
            get { return GetProperty(OutOfControlLineKProperty); }
            set { SetProperty(OutOfControlLineKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，在中心线的同侧
        /// </summary>
        [Label("K值 连续K点，在中心线的同侧")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> ContinuousSideCenterLineKProperty = P<ControlChartRule>.Register(e => e.ContinuousSideCenterLineK);
        /// <summary>
        /// The range is 1 to 100. The name drops the "Of" found in its switch,
        /// ContinuousSideOfCenterLine.
        /// </summary>
        public Int32? ContinuousSideCenterLineK
        {
            get { return GetProperty(ContinuousSideCenterLineKProperty); }
            set { SetProperty(ContinuousSideCenterLineKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，连续递增或递减
        /// </summary>
        [Label("K值 连续K点，连续递增或递减")]
        [MinValue(2)]
        [MaxValue(100)]
        public static readonly Property<Int32?> ContinuousUpOrDownKProperty = P<ControlChartRule>.Register(e => e.ContinuousUpOrDownK);
        /// <summary>
        /// The lower bound is 2 rather than 1, because a rise or fall can only be judged between at
        /// least two points.
        /// </summary>
        public Int32? ContinuousUpOrDownK
        {
            get { return GetProperty(ContinuousUpOrDownKProperty); }
            set { SetProperty(ContinuousUpOrDownKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，上下交错
        /// </summary>
        [Label("K值 连续K点，上下交错")]
        [MinValue(3)]
        [MaxValue(100)]
        public static readonly Property<Int32?> ContinuousStaggeredKProperty = P<ControlChartRule>.Register(e => e.ContinuousStaggeredK);
        /// <summary>
        /// The lower bound is 3, because an alternation needs at least one change of direction,
        /// which takes three points (up and then down).
        /// </summary>
        public Int32? ContinuousStaggeredK
        {
            get { return GetProperty(ContinuousStaggeredKProperty); }
            set { SetProperty(ContinuousStaggeredKProperty, value); }
        }

        /// <summary>
        /// K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> SideInAKProperty = P<ControlChartRule>.Register(e => e.SideInAK);
        /// <summary>
        /// The window is K+1 points, so the maximum of 100 means 100 out of 101 points.
        /// </summary>
        public Int32? SideInAK
        {
            get { return GetProperty(SideInAKProperty); }
            set { SetProperty(SideInAKProperty, value); }
        }

        /// <summary>
        ///K值  K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> SideOutCKProperty = P<ControlChartRule>.Register(e => e.SideOutCK);
        /// <summary>
        /// The window is K+1, as with SideInAK. The default of 4 gives a five-point window.
        /// </summary>
        public Int32? SideOutCK
        {
            get { return GetProperty(SideOutCKProperty); }
            set { SetProperty(SideOutCKProperty, value); }
        }

        /// <summary>
        ///K值 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）1个标准差以内")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> ContinuousSideInCKProperty = P<ControlChartRule>.Register(e => e.ContinuousSideInCK);
        public Int32? ContinuousSideInCK
        {
            get { return GetProperty(ContinuousSideInCKProperty); }
            set { SetProperty(ContinuousSideInCKProperty, value); }
        }

        /// <summary>
        ///K值 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<Int32?> ContinuousSideOutCKProperty = P<ControlChartRule>.Register(e => e.ContinuousSideOutCK);
        public Int32? ContinuousSideOutCK
        {
            get { return GetProperty(ContinuousSideOutCKProperty); }
            set { SetProperty(ContinuousSideOutCKProperty, value); }
        }

        /// <summary>
        /// 自定义μ、σ
        /// </summary>
        [Label("自定义均值、标准差")]
        public static readonly Property<Boolean> IsCustomStdDeviationProperty = P<ControlChartRule>.Register(e => e.IsCustomStdDeviation);
        /// <summary>
        /// IsCustomStdDeviation is the switch for entering μ and σ by hand through MeanValue and
        /// StandardDeviation.
        /// </summary>
        public Boolean IsCustomStdDeviation
        {
            get { return GetProperty(IsCustomStdDeviationProperty); }
            set { SetProperty(IsCustomStdDeviationProperty, value); }
        }

        /// <summary>
        /// μ=
        /// </summary>
        [Label("μ=")]
        public static readonly Property<Decimal?> MeanValueProperty = P<ControlChartRule>.Register(e => e.MeanValue);
        /// <summary>
        /// MeanValue has no range attribute, so a negative mean passes the attribute checks.
        /// </summary>
        public Decimal? MeanValue
        {
            get { return GetProperty(MeanValueProperty); }
            set { SetProperty(MeanValueProperty, value); }
        }

        /// <summary>
        /// σ=
        /// </summary>
        [Label("σ=")]
        [MinValue(0)]
        public static readonly Property<Decimal?> StandardDeviationProperty = P<ControlChartRule>.Register(e => e.StandardDeviation);
        /// <summary>
        /// StandardDeviation has MinValue(0), which rejects negatives but still allows exactly 0.
        /// </summary>
        public Decimal? StandardDeviation
        {
            get { return GetProperty(StandardDeviationProperty); }
            set { SetProperty(StandardDeviationProperty, value); }
        }

        /// <summary>
        /// 自定义比率
        /// </summary>
        [Label("自定义比率")]
        public static readonly Property<Boolean> IsCustomRateProperty = P<ControlChartRule>.Register(e => e.IsCustomRate);
        public Boolean IsCustomRate
        {
            get { return GetProperty(IsCustomRateProperty); }
            set { SetProperty(IsCustomRateProperty, value); }
        }

        /// <summary>
        /// P=
        /// </summary>
        [Label("P=")]
        [MinValue(0)]
        public static readonly Property<Decimal?> RateProperty = P<ControlChartRule>.Register(e => e.Rate);
        /// <summary>
        /// Rate is bounded below by 0 only. No attribute sets an upper bound.
        /// </summary>
        public Decimal? Rate
        {
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }

        /// <summary>
        /// 自定义μ
        /// </summary>
        [Label("自定义均值")]
        public static readonly Property<Boolean> IsCustomMeanValueProperty = P<ControlChartRule>.Register(e => e.IsCustomMeanValue);
        /// <summary>
        /// The label says "custom mean", but the value it pairs with is AverageValue, labelled
        /// "C=".
        /// </summary>
        public Boolean IsCustomMeanValue
        {
            get { return GetProperty(IsCustomMeanValueProperty); }
            set { SetProperty(IsCustomMeanValueProperty, value); }
        }

        /// <summary>
        /// C=
        /// </summary>
        [Label("C=")]
        [MinValue(0)]
        public static readonly Property<Decimal?> AverageValueProperty = P<ControlChartRule>.Register(e => e.AverageValue);
        /// <summary>
        /// AverageValue is bounded below by 0, and it is not set by the constructor.
        /// </summary>
        public Decimal? AverageValue
        {
            get { return GetProperty(AverageValueProperty); }
            set { SetProperty(AverageValueProperty, value); }
        }

        /// <summary>
        /// 自定义控制上下限
        /// </summary>
        [Label("自定义控制限")]
        public static readonly Property<Boolean> IsCustomLimitValueProperty = P<ControlChartRule>.Register(e => e.IsCustomLimitValue);
        /// <summary>
        /// IsCustomLimitValue switches the four limit values below. There are two pairs: LimitMax
        /// and LimitMin for the charts listed in their labels, and LimitUpper and LimitLower for
        /// the R, S and MR charts. This lets one rule hold hand-entered limits for both kinds of
        /// chart.
        /// </summary>
        public Boolean IsCustomLimitValue
        {
            get { return GetProperty(IsCustomLimitValueProperty); }
            set { SetProperty(IsCustomLimitValueProperty, value); }
        }

        /// <summary>
        /// 控制上限(X-bar图、I图、X ̃ 图、P图、nP图、U图、C图)
        /// </summary>
        [Label("控制上限(X-bar图、I图、X ̃ 图、P图、nP图、U图、C图)")]
        public static readonly Property<Decimal?> LimitMaxProperty = P<ControlChartRule>.Register(e => e.LimitMax);
        /// <summary>
        /// LimitMax has no range attribute, and no attribute links it to LimitMin.
        /// </summary>
        public Decimal? LimitMax
        {
            get { return GetProperty(LimitMaxProperty); }
            set { SetProperty(LimitMaxProperty, value); }
        }

        /// <summary>
        /// 控制下限(X-bar图、I图、X ̃ 图、P图、nP图、U图、C图)
        /// </summary>
        [Label("控制下限(X-bar图、I图、X ̃ 图、P图、nP图、U图、C图)")]
        public static readonly Property<Decimal?> LimitMinProperty = P<ControlChartRule>.Register(e => e.LimitMin);
        public Decimal? LimitMin
        {
            get { return GetProperty(LimitMinProperty); }
            set { SetProperty(LimitMinProperty, value); }
        }

        /// <summary>
        /// 控制上限(R图、S图、MR图)
        /// </summary>
        [Label("控制上限(R图、S图、MR图)")]
        public static readonly Property<Decimal?> LimitUpperProperty = P<ControlChartRule>.Register(e => e.LimitUpper);
        public Decimal? LimitUpper
        {
            get { return GetProperty(LimitUpperProperty); }
            set { SetProperty(LimitUpperProperty, value); }
        }

        /// <summary>
        /// 控制下限(R图、S图、MR图)
        /// </summary>
        [Label("控制下限(R图、S图、MR图)")]
        public static readonly Property<Decimal?> LimitLowerProperty = P<ControlChartRule>.Register(e => e.LimitLower);
        public Decimal? LimitLower
        {
            get { return GetProperty(LimitLowerProperty); }
            set { SetProperty(LimitLowerProperty, value); }
        }

        /// <summary>
        /// 直方图组数
        /// </summary>
        [Label("直方图组数")]
        [MinValue(1)]
        [MaxValue(50)]
        public static readonly Property<Int32?> HistogramGroupsProperty = P<ControlChartRule>.Register(e => e.HistogramGroups);
        /// <summary>
        /// HistogramGroups is bounded to 1 through 50 by its attributes.
        /// </summary>
        public Int32? HistogramGroups
        {
            get { return GetProperty(HistogramGroupsProperty); }
            set { SetProperty(HistogramGroupsProperty, value); }
        }

        /// <summary>
        /// CPK目标
        /// </summary>
        [Label("CPK目标值")]
        public static readonly Property<Decimal?> CPKTargetValueProperty = P<ControlChartRule>.Register(e => e.CPKTargetValue);
        /// <summary>
        /// CPKTargetValue has no range attribute and no default, unlike the three Cpk tier
        /// thresholds, which start at 1.00, 1.33 and 1.67.
        /// </summary>
        public Decimal? CPKTargetValue
        {
            get { return GetProperty(CPKTargetValueProperty); }
            set { SetProperty(CPKTargetValueProperty, value); }
        }

        /// <summary>
        /// 横轴文本倾斜度
        /// </summary>
        [Label("横轴文本倾斜度")]
        public static readonly Property<Decimal?> AreaLabelRotateProperty = P<ControlChartRule>.Register(e => e.AreaLabelRotate);
        /// <summary>
        /// AreaLabelRotate carries no range attribute.
        /// </summary>
        public Decimal? AreaLabelRotate
        {
            get { return GetProperty(AreaLabelRotateProperty); }
            set { SetProperty(AreaLabelRotateProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<SpcSamplUnitType> UnitProperty = P<ControlChartRule>.Register(e => e.Unit);
        /// <summary>
        /// Unit is a non-nullable enum, so it can never read as null. In contrast, GetGroupMode is
        /// nullable.
        /// </summary>
        public SpcSamplUnitType Unit
        {
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// 子组取值方式
        /// </summary>
        [Label("取组方式")]
        public static readonly Property<GetGroupMode?> GetGroupModeProperty = P<ControlChartRule>.Register(e => e.GetGroupMode);
        /// <summary>
        /// GetGroupMode is nullable, so null is a state distinct from every mode. The constructor
        /// assigns a mode, so a newly constructed rule starts with one.
        /// </summary>
        public GetGroupMode? GetGroupMode
        {
            get { return GetProperty(GetGroupModeProperty); }
            set { SetProperty(GetGroupModeProperty, value); }
        }

        /// <summary>
        /// 估计标准差（均值/极差、均值/标准差、中位数/较常极差、中位数/较长极差）
        /// </summary>
        [Label("估计标准差")]
        public static readonly Property<EstimateStdDeviation> EstimateStdDeviationProperty = P<ControlChartRule>.Register(e => e.EstimateStdDeviation);
        /// <summary>
        /// The property shares both its name and its exact type with its enum, which is why the
        /// constructor can name the enum member without qualification. The label lists four
        /// estimator choices.
        /// </summary>
        public EstimateStdDeviation EstimateStdDeviation
        {
            get { return GetProperty(EstimateStdDeviationProperty); }
            set { SetProperty(EstimateStdDeviationProperty, value); }
        }

        /// <summary>
        /// 抽样方式
        /// </summary>
        [Label("抽样方式")]
        public static readonly Property<SamplingMode> SamplModeProperty = P<ControlChartRule>.Register(e => e.SamplMode);
        /// <summary>
        /// SamplMode is a non-nullable enum and is not set by the constructor.
        /// </summary>
        public SamplingMode SamplMode
        {
            get { return GetProperty(SamplModeProperty); }
            set { SetProperty(SamplModeProperty, value); }
        }

        /// <summary>
        /// 数据获取方式
        /// </summary>
        [Label("数据获取方式")]
        [Required]
        public static readonly Property<GetDataMode> ModeProperty = P<ControlChartRule>.Register(e => e.Mode);
        /// <summary>
        /// Mode is the only enum-typed property here marked Required.
        /// </summary>
        public GetDataMode Mode
        {
            get { return GetProperty(ModeProperty); }
            set { SetProperty(ModeProperty, value); }
        }

        /// <summary>
        /// 是否显示CPK等级
        /// </summary>
        [Label("控制图是否显示CPK等级")]
        public static readonly Property<Boolean> IsdisplayCpkProperty = P<ControlChartRule>.Register(e => e.IsdisplayCpk);
        /// <summary>
        /// IsdisplayCpk decides whether the grade, judged against CpkLow, CpkMid and CpkHigh,
        /// appears on the chart.
        /// </summary>
        public Boolean IsdisplayCpk
        {
            get { return GetProperty(IsdisplayCpkProperty); }
            set { SetProperty(IsdisplayCpkProperty, value); }
        }


        /// <summary>
        /// Cpk低于此值判为NG
        /// </summary>
        [Label("低阈值")]
        [MinValue(0)]
        public static readonly Property<Decimal?> CpkLowProperty = P<ControlChartRule>.Register(e => e.CpkLow);
        /// <summary>
        /// The grades follow the comments on the three thresholds: below Low (default 1.00) is NG,
        /// above Mid (1.33) is OK, and above High (1.67) is G. With the defaults, a Cpk of 0.95 is
        /// NG, 1.50 is OK and 1.80 is G. A Cpk of 1.10 lies in the band between Low and Mid. All
        /// three thresholds must be at least 0.
        /// </summary>
        public Decimal? CpkLow
        {
            get { return GetProperty(CpkLowProperty); }
            set { SetProperty(CpkLowProperty, value); }
        }

        /// <summary>
        /// Cpk高于中值判为OK
        /// </summary>
        [Label("中阈值")]
        [MinValue(0)]
        public static readonly Property<Decimal?> CpkMidProperty = P<ControlChartRule>.Register(e => e.CpkMid);
        /// <summary>
        /// CpkMid starts at 1.33, between the Low and High defaults set by the constructor.
        /// </summary>
        public Decimal? CpkMid
        {
            get { return GetProperty(CpkMidProperty); }
            set { SetProperty(CpkMidProperty, value); }
        }

        /// <summary>
        /// Cpk高于此值判为G
        /// </summary>
        [Label("高阈值")]
        [MinValue(0)]
        public static readonly Property<Decimal?> CpkHighProperty = P<ControlChartRule>.Register(e => e.CpkHigh);
        /// <summary>
        /// CpkHigh starts at 1.67, the highest of the three tiers.
        /// </summary>
        public Decimal? CpkHigh
        {
            get { return GetProperty(CpkHighProperty); }
            set { SetProperty(CpkHighProperty, value); }
        }

        /// <summary>
        /// 是否显示规格线（计量型）
        /// </summary>
        [Label("控制图显示规格限")]
        public static readonly Property<Boolean> DisplaySpecLimitProperty = P<ControlChartRule>.Register(e => e.DisplaySpecLimit);
        /// <summary>
        /// DisplaySpecLimit is a display switch only. The removal of out-of-spec readings is
        /// controlled by the separate Remove flags below.
        /// </summary>
        public Boolean DisplaySpecLimit
        {
            get { return GetProperty(DisplaySpecLimitProperty); }
            set { SetProperty(DisplaySpecLimitProperty, value); }
        }

        /// <summary>
        /// 预警数据超出规格限（计量型）
        /// </summary>
        [Label("数据超出规格限预警")]
        public static readonly Property<Boolean> DataForecastProperty = P<ControlChartRule>.Register(e => e.DataForecast);
        /// <summary>
        /// DataForecast is independent of DisplaySpecLimit, so the warning can be on while the spec
        /// lines are hidden.
        /// </summary>
        public Boolean DataForecast
        {
            get { return GetProperty(DataForecastProperty); }
            set { SetProperty(DataForecastProperty, value); }
        }

        /// <summary>
        /// 是否剔除大于等于上规格限（计量型）
        /// </summary>
        [Label("是否剔除大于等于上规格限，计量型")]
        public static readonly Property<Boolean> RemoveExceedSpecLimitMaxProperty = P<ControlChartRule>.Register(e => e.RemoveExceedSpecLimitMax);
        /// <summary>
        /// The comparison includes the limit itself. With an upper spec limit of 10.0, a reading of
        /// exactly 10.0 is dropped, and so is 10.1.
        /// </summary>
        public Boolean RemoveExceedSpecLimitMax
        {
            get { return GetProperty(RemoveExceedSpecLimitMaxProperty); }
            set { SetProperty(RemoveExceedSpecLimitMaxProperty, value); }
        }

        /// <summary>
        /// 是否剔除小于等于下规格限（计量型）
        /// </summary>
        [Label("是否剔除低于等于下规格限，计量型")]
        public static readonly Property<Boolean> RemoveLowSpecLimitLowProperty = P<ControlChartRule>.Register(e => e.RemoveLowSpecLimitLow);
        /// <summary>
        /// The comparison also includes the limit: a reading equal to the lower spec limit is
        /// dropped, along with anything below it.
        /// </summary>
        public Boolean RemoveLowSpecLimitLow
        {
            get { return GetProperty(RemoveLowSpecLimitLowProperty); }
            set { SetProperty(RemoveLowSpecLimitLowProperty, value); }
        }

        /// <summary>
        /// 是否剔除超出对应属性（计数型）
        /// </summary>
        [Label("是否剔除超出对应属性，计数型")]
        public static readonly Property<Boolean> RemoveDiscreteTypeProperty = P<ControlChartRule>.Register(e => e.RemoveDiscreteType);
        /// <summary>
        /// RemoveDiscreteType is the counterpart for count data, and its threshold is held in
        /// RemoveDiscreteTypeValue.
        /// </summary>
        public Boolean RemoveDiscreteType
        {
            get { return GetProperty(RemoveDiscreteTypeProperty); }
            set { SetProperty(RemoveDiscreteTypeProperty, value); }
        }

        /// <summary>
        /// M值或计量上M值
        /// </summary>
        [Label("M值或计量上M值")]
        [MinValue(0)]
        public static readonly Property<Decimal?> MValueProperty = P<ControlChartRule>.Register(e => e.MValue);
        /// <summary>
        /// The meaning depends on the data kind, per the label: it is the M value for count data,
        /// or the upper M value for measured data. Its lower counterpart for measured data is
        /// RemoveDiscreteTypeValue. The value must be at least 0.
        /// </summary>
        public Decimal? MValue
        {
            get { return GetProperty(MValueProperty); }
            set { SetProperty(MValueProperty, value); }
        }

        /// <summary>
        /// 剔除的标准值或计量下M值
        /// </summary>
        [Label("剔除标准值或计量下M值")]
        [MinValue(0)]
        public static readonly Property<Decimal?> RemoveDiscreteTypeValueProperty = P<ControlChartRule>.Register(e => e.RemoveDiscreteTypeValue);
        /// <summary>
        /// This value also has two roles: the removal threshold for count data, or the lower M
        /// value for measured data. MinValue(0) applies in either role.
        /// </summary>
        public Decimal? RemoveDiscreteTypeValue
        {
            get { return GetProperty(RemoveDiscreteTypeValueProperty); }
            set { SetProperty(RemoveDiscreteTypeValueProperty, value); }
        }
    }
}
