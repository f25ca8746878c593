/*
 * Holds the custom control-chart rule settings: a master switch, eight rule flags and, for each
 * rule, a nullable K that parameterizes it as its label describes. Every value lives in the
 * managed-property store and is read and written through GetProperty and SetProperty, keyed by the
 * static registered Property fields, so there are no backing fields. MinValue and MaxValue
 * attributes declare every K at most 100, with a lower bound of 1, except 2 for rising or falling
 * runs and 3 for alternating runs. The class is marked serializable and a root entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    /// <summary>
    /// View模型：控制图运行-自定义参数ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("控制图运行-自定义参数ViewModel")]
    public class CustomVariablesViewModel : ViewModel
    {
        #region property

        /// <summary>
        /// 自定义规则 
        /// </summary>
        [Label("自定义规则")]
        public static readonly Property<bool> EnableCustomRulesProperty = P<CustomVariablesViewModel>.Register(e => e.EnableCustomRules);

        /// <summary>
        ///1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("1个点，距离中心线距离大于K个标准差")]
        public static readonly Property<bool> OutOfControlLineProperty = P<CustomVariablesViewModel>.Register(e => e.OutOfControlLine);

        /// <summary>
        /// 连续K点，在中心线的同侧
        /// </summary>
        [Label("连续K点，在中心线的同侧")]
        public static readonly Property<bool> ContinuousSideOfCenterLineProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideOfCenterLine);

        /// <summary>
        /// 连续K点，连续递增或递减 
        /// </summary>
        [Label("连续K点，连续递增或递减")]
        public static readonly Property<bool> ContinuousUpOrDownProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousUpOrDown);

        /// <summary>
        /// 连续K点，上下交错 
        /// </summary>
        [Label("连续K点，上下交错")]
        public static readonly Property<bool> ContinuousStaggeredProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousStaggered);

        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        public static readonly Property<bool> SideInAProperty = P<CustomVariablesViewModel>.Register(e => e.SideInA);

        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        public static readonly Property<bool> SideOutCProperty = P<CustomVariablesViewModel>.Register(e => e.SideOutC);

        /// <summary>
        /// 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）1个标准差以内")]
        public static readonly Property<bool> ContinuousSideInCProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideInC);

        /// <summary>
        /// 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("连续K点，距离中心线（任一侧）大于1个标准差")]
        public static readonly Property<bool> ContinuousSideOutCProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideOutC);

        /// <summary>
        ///K值 1个点，距离中心线距离大于K个标准差
        /// </summary>
        [Label("K值 1个点，距离中心线距离大于K个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> OutOfControlLineKProperty = P<CustomVariablesViewModel>.Register(e => e.OutOfControlLineK);

        /// <summary>
        /// K值 连续K点，在中心线的同侧
        /// </summary>
        [Label("K值 连续K点，在中心线的同侧")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideCenterLineKProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideCenterLineK);

        /// <summary>
        /// K值 连续K点，连续递增或递减 
        /// </summary>
        [Label("K值 连续K点，连续递增或递减")]
        [MinValue(2)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousUpOrDownKProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousUpOrDownK);


        /// <summary>
        /// K值 连续K点，上下交错 
        /// </summary>
        [Label("K值 连续K点，上下交错")]
        [MinValue(3)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousStaggeredKProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousStaggeredK);

        /// <summary>
        /// K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> SideInAKProperty = P<CustomVariablesViewModel>.Register(e => e.SideInAK);

        /// <summary>
        /// K值 K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        [Label("K值 K+1 个点中有K个点，距离中心线（同侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> SideOutCKProperty = P<CustomVariablesViewModel>.Register(e => e.SideOutCK);

        /// <summary>
        /// K值 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）1个标准差以内")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideInCKProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideInCK);

        /// <summary>
        /// K值 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        [Label("K值 连续K点，距离中心线（任一侧）大于1个标准差")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int?> ContinuousSideOutCKProperty = P<CustomVariablesViewModel>.Register(e => e.ContinuousSideOutCK);

        /// <summary>
        /// 是否启用自定义规则
        /// </summary>
        public bool EnableCustomRules
        {
            // Master switch; nothing in this class links it to the rule flags below, so each flag
            // keeps its own value whether or not custom rules are enabled.
            get { return GetProperty(EnableCustomRulesProperty); }
            set { SetProperty(EnableCustomRulesProperty, value); }
        }

        /// <summary>
        /// 1个点，距离中心线距离大于K个标准差
        /// </summary>
        public bool OutOfControlLine
        {
            // Enables the single-point rule; its threshold is OutOfControlLineK, a separate
            // property, so turning the flag on does not set a K.
            get { return GetProperty(OutOfControlLineProperty); }
            set { SetProperty(OutOfControlLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，在中心线的同侧
        /// </summary>
        public bool ContinuousSideOfCenterLine
        {
            // Enables the same-side run rule; the run length comes from ContinuousSideCenterLineK,
            // whose name drops the "Of" this property has.
            get { return GetProperty(ContinuousSideOfCenterLineProperty); }
            set { SetProperty(ContinuousSideOfCenterLineProperty, value); }
        }

        /// <summary>
        /// 连续K点，连续递增或递减
        /// </summary>
        public bool ContinuousUpOrDown
        {
            // Enables the monotonic run rule, whose length is ContinuousUpOrDownK; the flag and
            // its K are separate properties, so either can be set without the other.
            get { return GetProperty(ContinuousUpOrDownProperty); }
            set { SetProperty(ContinuousUpOrDownProperty, value); }
        }

        /// <summary>
        /// 连续K点，上下交错
        /// </summary>
        public bool ContinuousStaggered
        {
            // Enables the alternating run rule; its run length is ContinuousStaggeredK.
            get { return GetProperty(ContinuousStaggeredProperty); }
            set { SetProperty(ContinuousStaggeredProperty, value); }
        }

        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        public bool SideInA
        {
            // Enables the K-of-K+1 rule at two standard deviations on one side; its K is SideInAK.
            get { return GetProperty(SideInAProperty); }
            set { SetProperty(SideInAProperty, value); }
        }

        /// <summary>
        /// K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        public bool SideOutC
        {
            // Enables the K-of-K+1 rule at one standard deviation on one side; it differs from
            // SideInA only in that threshold, and its K is SideOutCK.
            get { return GetProperty(SideOutCProperty); }
            set { SetProperty(SideOutCProperty, value); }
        }

        /// <summary>
        /// 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        public bool ContinuousSideInC
        {
            // Enables the rule for a run of points within one standard deviation of the center
            // line; its K is ContinuousSideInCK.
            get { return GetProperty(ContinuousSideInCProperty); }
            set { SetProperty(ContinuousSideInCProperty, value); }
        }

        /// <summary>
        /// 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        public bool ContinuousSideOutC
        {
            // Enables the rule for a run beyond one standard deviation on either side, the mirror
            // of ContinuousSideInC; its K is ContinuousSideOutCK.
            get { return GetProperty(ContinuousSideOutCProperty); }
            set { SetProperty(ContinuousSideOutCProperty, value); }
        }

        /// <summary>
        /// K值 1个点，距离中心线距离大于K个标准差
        /// </summary>
        public int? OutOfControlLineK
        {
            // Null means no K was given; the attributes declare 1 to 100, so e.g. K = 3 puts the
            // limit at three standard deviations, as labeled.
            get { return GetProperty(OutOfControlLineKProperty); }
            set { SetProperty(OutOfControlLineKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，在中心线的同侧
        /// </summary>
        public int? ContinuousSideCenterLineK
        {
            // Run length for same-side points, declared 1 to 100; e.g. K = 9 asks for nine
            // consecutive points on one side of the center line.
            get { return GetProperty(ContinuousSideCenterLineKProperty); }
            set { SetProperty(ContinuousSideCenterLineKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，连续递增或递减
        /// </summary>
        public int? ContinuousUpOrDownK
        {
            // Lower bound 2: a rise or fall cannot show in fewer than two points; e.g. K = 6 means
            // six points steadily increasing or decreasing.
            get { return GetProperty(ContinuousUpOrDownKProperty); }
            set { SetProperty(ContinuousUpOrDownKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，上下交错
        /// </summary>
        public int? ContinuousStaggeredK
        {
            // Lower bound 3: an up-down alternation needs at least three points; e.g. K = 14 means
            // fourteen points alternating up and down.
            get { return GetProperty(ContinuousStaggeredKProperty); }
            set { SetProperty(ContinuousStaggeredKProperty, value); }
        }

        /// <summary>
        /// K值 K+1 个点中有K个点，距离中心线（同侧）大于2个标准差
        /// </summary>
        public int? SideInAK
        {
            // K counts points out of a window of K+1; e.g. K = 2 means two of three points beyond
            // two standard deviations on one side, and the upper bound of 100 caps the window at
            // 101 points.
            get { return GetProperty(SideInAKProperty); }
            set { SetProperty(SideInAKProperty, value); }
        }

        /// <summary>
        /// K值 K+1 个点中有K个点，距离中心线（同侧）大于1个标准差
        /// </summary>
        public int? SideOutCK
        {
            // Same windowing as SideInAK but at one standard deviation; e.g. K = 4 means four of
            // five points beyond one standard deviation on one side.
            get { return GetProperty(SideOutCKProperty); }
            set { SetProperty(SideOutCKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，距离中心线（任一侧）1个标准差以内
        /// </summary>
        public int? ContinuousSideInCK
        {
            // Run length, declared 1 to 100, for points staying within one standard deviation on
            // either side; e.g. K = 15 asks for fifteen such points in a row.
            get { return GetProperty(ContinuousSideInCKProperty); }
            set { SetProperty(ContinuousSideInCKProperty, value); }
        }

        /// <summary>
        /// K值 连续K点，距离中心线（任一侧）大于1个标准差
        /// </summary>
        public int? ContinuousSideOutCK
        {
            // Run length, declared 1 to 100, for points beyond one standard deviation on either
            // side; as with every K here, null leaves it unset.
            get { return GetProperty(ContinuousSideOutCKProperty); }
            set { SetProperty(ContinuousSideOutCKProperty, value); }
        }

        #endregion
    }
}
