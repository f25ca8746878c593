/*
 * Defines the stored GRR analysis bill, an MSA analysis bill that belongs to a plan. It holds the
 * specification limits, the sample, measurement and judge counts, the TV calculation method, an
 * optional link to a GrrAnalysisResult, and a lazily loaded list of GrrAnalysisBillValue
 * observations. Each observation points back to its bill through a parent reference, so
 * observations are reached through ValueList. The read-only Name is a view property taken from the
 * plan, so it only has a value when the bill is loaded with view properties, as
 * GrrAnalysisBillDao.GetBaseList does. The config class maps the entity and all its properties to
 * a single table.
 */
using CYVIVO.Common;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;
using CYVIVO.MSA.Plans;
using CYVIVO.ObjectModel;
using CYVIVO.MSA.Common;
using CYVIVO.Equipments;
using CYVIVO.MSA.JudgeRules;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.MSA.GrrAnalysis
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("GRR分析单据")]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    public class GrrAnalysisBill : MsaAnalysisBillBase
    {
        /// <summary>
        /// 测量系统名称
        /// </summary>
        [Label("测量系统名称")]
        public static readonly Property<string> NameProperty = P<GrrAnalysisBill>.RegisterView(e => e.Name, p => p.MsaPlan.Name);
        /// <summary>
        /// Name has no setter because it is a view of MsaPlan.Name and is not stored on the bill.
        /// It reads empty unless the query eager-loads view properties.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
        }
        /// <summary>
        /// 样本名称
        /// </summary>
        [Label("样本名称")]
        public static readonly Property<string> SampleNameProperty = P<GrrAnalysisBill>.Register(e => e.SampleName);
        public string SampleName
        {
            get { return GetProperty(SampleNameProperty); }
            set { SetProperty(SampleNameProperty, value); }
        }
        /// <summary>
        /// 参考值
        /// </summary>
        [Label("参考值")]
        public static readonly Property<double> RefValueProperty = P<GrrAnalysisBill>.Register(e => e.RefValue);
        /// <summary>
        /// RefValue is a non-nullable double, so an unset reference value reads as 0 rather than
        /// null, unlike the nullable limit and tolerance fields below.
        /// </summary>
        public double RefValue
        {
            get { return GetProperty(RefValueProperty); }
            set { SetProperty(RefValueProperty, value); }
        }
        /// <summary>
        /// 规格上限
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<double?> LimitUpperProperty = P<GrrAnalysisBill>.Register(e => e.LimitUpper);
        /// <summary>
        /// The upper and lower limits are nullable, so a bill may carry only one side of the
        /// specification.
        /// </summary>
        public double? LimitUpper
        {
            get { return GetProperty(LimitUpperProperty); }
            set { SetProperty(LimitUpperProperty, value); }
        }
        /// <summary>
        /// 规格下限
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<double?> LimitLowerProperty = P<GrrAnalysisBill>.Register(e => e.LimitLower);
        public double? LimitLower
        {
            get { return GetProperty(LimitLowerProperty); }
            set { SetProperty(LimitLowerProperty, value); }
        }
        /// <summary>
        /// 公差范围
        /// </summary>
        [Label("公差范围")]
        public static readonly Property<double?> PublicErrandProperty = P<GrrAnalysisBill>.Register(e => e.PublicErrand);
        public double? PublicErrand
        {
            get { return GetProperty(PublicErrandProperty); }
            set { SetProperty(PublicErrandProperty, value); }
        }
        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<GrrAnalysisBill>.Register(e => e.SampleQty);
        /// <summary>
        /// The three counts (samples, measurements per sample, judges) are plain ints and default
        /// to 0 on a new bill.
        /// </summary>
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }
        /// <summary>
        /// 测量次数
        /// </summary>
        [Label("测量次数")]
        public static readonly Property<int> MeasureQtyProperty = P<GrrAnalysisBill>.Register(e => e.MeasureQty);
        public int MeasureQty
        {
            get { return GetProperty(MeasureQtyProperty); }
            set { SetProperty(MeasureQtyProperty, value); }
        }
        /// <summary>
        /// 过程变差
        /// </summary>
        [Label("过程变差")]
        public static readonly Property<double?> ProcessVariationProperty = P<GrrAnalysisBill>.Register(e => e.ProcessVariation);
        public double? ProcessVariation
        {
            get { return GetProperty(ProcessVariationProperty); }
            set { SetProperty(ProcessVariationProperty, value); }
        }
        /// <summary>
        /// 评价人数
        /// </summary>
        [Label("评价人数")]
        public static readonly Property<int> JudgeQtyProperty = P<GrrAnalysisBill>.Register(e => e.JudgeQty);
        public int JudgeQty
        {
            get { return GetProperty(JudgeQtyProperty); }
            set { SetProperty(JudgeQtyProperty, value); }
        }
        /// <summary>
        /// GRR分析观测值
        /// </summary>
        public static readonly ListProperty<EntityList<GrrAnalysisBillValue>> ValueListProperty = P<GrrAnalysisBill>.RegisterList(e => e.ValueList);
        /// <summary>
        /// GetLazyList loads the child observations on first access rather than with the bill. Each
        /// child refers back through GrrAnalysisBillValue.GrrAnalysisBillId, which is registered as
        /// a Parent reference.
        /// </summary>
        public EntityList<GrrAnalysisBillValue> ValueList
        {
            get { return GetLazyList(ValueListProperty); }
        }
        /// <summary>
        /// TV计算方式
        /// </summary>
        [Label("TV计算方式")]
        public static readonly Property<TvCalMethod?> TvCalMethodProperty = P<GrrAnalysisBill>.Register(e => e.TvCalMethod);
        public TvCalMethod? TvCalMethod
        {
            get { return GetProperty(TvCalMethodProperty); }
            set { SetProperty(TvCalMethodProperty, value); }
        }
        /// <summary>
        /// 分析结果
        /// </summary>
        [Label("分析结果")]
        public static readonly IRefIdProperty ResultIdProperty = P<GrrAnalysisBill>.RegisterRefId(e => e.ResultId, ReferenceType.Normal);
        /// <summary>
        /// The result reference is nullable with ReferenceType.Normal, so a bill can be saved
        /// before any analysis result exists. The framework's nullable id is cast to double? to
        /// match the id type used across these entities.
        /// </summary>
        public double? ResultId
        {
            get { return (double?) GetRefNullableId(ResultIdProperty); }
            set { SetRefNullableId(ResultIdProperty, value); }
        }
        public static readonly RefEntityProperty<GrrAnalysisResult> ResultProperty = P<GrrAnalysisBill>.RegisterRef(e => e.Result, ResultIdProperty);
        /// <summary>
        /// Result is resolved through ResultIdProperty, so the entity and ResultId describe the
        /// same link.
        /// </summary>
        public GrrAnalysisResult Result
        {
            get { return GetRefEntity(ResultProperty); }
            set { SetRefEntity(ResultProperty, value); }
        }
    }

    /// <summary>
    /// Maps the bill to table MSA_GRR_BILL and enables phantoms for it.
    /// </summary>
    class GrrAnalysisBillConfig :EntityConfig<GrrAnalysisBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_GRR_BILL").MapAllProperties();
            // CancelReason is declared on MsaAnalysisBillBase. Its column is widened to 3000
            // characters here, and only for this table.
            Meta.Property(MsaAnalysisBillBase.CancelReasonProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
}
