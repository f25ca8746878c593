/*
 * Holds one bias-analysis bill as a persisted root entity built on MsaAnalysisBillBase. It keeps
 * the measurement parameters copied from an MSA plan, a lazily loaded list of child observation
 * rows (DeviationAnalysisBillValue) and an optional link to a DeviationAnalysisResult. Name is not
 * stored on the bill; it is read through the MsaPlan reference. The config class maps the entity
 * to table MSA_DVA_BILL, sets the inherited CancelReason column to 3000 characters and enables
 * phantoms.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Plans;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.MSA.DeviationAnalysis
{
    /// <summary>
    /// The EntityWithConfig attribute ties this type to NoConfig, which
    /// DeviationAnalysisGenerateService reads (keyed by this type) to get the bill-number rule.
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("偏倚分析单据")]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    public class DeviationAnalysisBill : MsaAnalysisBillBase
    {
        [Label("测量系统名称")]
        public static readonly Property<string> NameProperty = P<DeviationAnalysisBill>.RegisterView(e => e.Name, p => p.MsaPlan.Name);
        public string Name => GetProperty(NameProperty);


        [Label("样本名称")]
        public static readonly Property<string> SampleNameProperty = P<DeviationAnalysisBill>.Register(e => e.SampleName);
        public string SampleName
        {
            get => GetProperty(SampleNameProperty);
            set => this.SetProperty(SampleNameProperty, value);
        }

        [Label("参考值")]
        public static readonly Property<double> RefValueProperty = P<DeviationAnalysisBill>.Register(e => e.RefValue);
        public double RefValue
        {
            get => GetProperty(RefValueProperty);
            set => this.SetProperty(RefValueProperty, value);
        }

        [Label("规格上限")]
        public static readonly Property<double?> LimitUpperProperty = P<DeviationAnalysisBill>.Register(e => e.LimitUpper);
        public double? LimitUpper
        {
            get => GetProperty(LimitUpperProperty);
            set => this.SetProperty(LimitUpperProperty, value);
        }


        [Label("规格")]
        public static readonly Property<double?> LimitSpecificaProperty = P<DeviationAnalysisBill>.Register(e => e.LimitSpecifica);

        public double? LimitSpecifica
        {
            get => GetProperty(LimitSpecificaProperty);
            set => this.SetProperty(LimitSpecificaProperty, value);
        }

        [Label("规格下限")]
        public static readonly Property<double?> LimitLowerProperty = P<DeviationAnalysisBill>.Register(e => e.LimitLower);

        public double? LimitLower
        {
            get => GetProperty(LimitLowerProperty);
            set => this.SetProperty(LimitLowerProperty, value);
        }

        [Label("公差范围")]
        public static readonly Property<double?> PublicErrandProperty = P<DeviationAnalysisBill>.Register(e => e.PublicErrand);

        public double? PublicErrand
        {
            get => GetProperty(PublicErrandProperty);
            set => this.SetProperty(PublicErrandProperty, value);
        }


        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<DeviationAnalysisBill>.Register(e => e.SampleQty);
        public int SampleQty
        {
            get => GetProperty(SampleQtyProperty);
            set => this.SetProperty(SampleQtyProperty, value);
        }


        [Label("直方图组数")]
        public static readonly Property<int?> HistogramGroupsProperty = P<DeviationAnalysisBill>.Register(e => e.HistogramGroups);
        public int? HistogramGroups
        {
            get => GetProperty(HistogramGroupsProperty);
            set => this.SetProperty(HistogramGroupsProperty, value);
        }


        [Label("测量次数")]
        public static readonly Property<int> MeasureQtyProperty = P<DeviationAnalysisBill>.Register(e => e.MeasureQty);
        public int MeasureQty
        {
            get => GetProperty(MeasureQtyProperty);
            set => this.SetProperty(MeasureQtyProperty, value);
        }


        [Label("过程变差")]
        public static readonly Property<double?> ProcessVariationProperty = P<DeviationAnalysisBill>.Register(e => e.ProcessVariation);
        public double? ProcessVariation
        {
            get => GetProperty(ProcessVariationProperty);
            set => this.SetProperty(ProcessVariationProperty, value);
        }


        [Label("置信度(%)")]
        public static readonly Property<double> ConfidenceDegreeProperty = P<DeviationAnalysisBill>.Register(e => e.ConfidenceDegree);
        public double ConfidenceDegree
        {
            get => GetProperty(ConfidenceDegreeProperty);
            set => this.SetProperty(ConfidenceDegreeProperty, value);
        }

        [Label("标准差估算方式")]
        public static readonly Property<EstimateType?> EstimateTypeProperty = P<DeviationAnalysisBill>.Register(e => e.EstimateType);
        public EstimateType? EstimateType
        {
            get => GetProperty(EstimateTypeProperty);
            set => this.SetProperty(EstimateTypeProperty, value);
        }

        /// <summary>
        /// A normal (non-parent) reference whose id is nullable, so a bill can exist without a
        /// result; GenerateSingle leaves it unset.
        /// </summary>
        public static readonly IRefIdProperty ResultIdProperty = P<DeviationAnalysisBill>.RegisterRefId(e => e.ResultId, ReferenceType.Normal);
        public double? ResultId
        {
            get => (double?)GetRefNullableId(ResultIdProperty);
            set => SetRefNullableId(ResultIdProperty, value);
        }
        public static readonly RefEntityProperty<DeviationAnalysisResult> ResultProperty = P<DeviationAnalysisBill>.RegisterRef(e => e.Result, ResultIdProperty);
        public DeviationAnalysisResult Result
        {
            get => GetRefEntity(ResultProperty);
            set => SetRefEntity(ResultProperty, value);
        }

        public static readonly ListProperty<EntityList<DeviationAnalysisBillValue>> ValueListProperty = P<DeviationAnalysisBill>.RegisterList(e => e.ValueList);
        /// <summary>
        /// Lazy: the child rows are loaded on first access, not when the bill itself is loaded.
        /// </summary>
        public EntityList<DeviationAnalysisBillValue> ValueList => GetLazyList(ValueListProperty);

        [Label("TV计算方式")]
        public static readonly Property<TvCalMethod> TvCalMethodProperty = P<DeviationAnalysisBill>.Register(e => e.TvCalMethod);
        public TvCalMethod TvCalMethod
        {
            get => GetProperty(TvCalMethodProperty);
            set => this.SetProperty(TvCalMethodProperty, value);
        }
    }

    class DeviationAnalysisBillConfig : EntityConfig<DeviationAnalysisBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_DVA_BILL").MapAllProperties();
            // The cancel update in DeviationAnalysisBillDao writes the user's cancel reason into
            // this column, so 3000 is the longest reason that fits.
            Meta.Property(MsaAnalysisBillBase.CancelReasonProperty).ColumnMeta.HasLength(3000);

            Meta.EnablePhantoms();
            
        }
    }


}
