/*
 * Defines the linear analysis bill as a root entity on top of MsaAnalysisBillBase. Its fields are
 * managed properties registered through P<LinearAnalysisBill>, which the accessors read and write
 * through GetProperty and SetProperty. LinearAnalysisGenerateService.GenerateSingle creates new
 * bills from a MsaPlan by copying the sample, measurement and TV settings into these properties. A
 * bill links to at most one LinearAnalysisResult through ResultId. Its observations are a lazily
 * loaded child list of LinearAnalysisBillValue rows, each pointing back to the bill through a
 * parent reference.
 */
using CYVIVO.ObjectModel;

using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MSA.Plans;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// EntityWithConfig names NoConfig, the same config type that GenerateNo passes to
    /// ConfigService, together with this entity type, to find the numbering rule for new bills.
    /// </summary>
    [Serializable]
    [EntityWithConfig(typeof(NoConfig))]
    [RootEntity]
    [CriteriaQuery]
    [Label("线性分析单据")]
    public class LinearAnalysisBill : MsaAnalysisBillBase
    {
        #region 构造
        /// <summary>
        /// GenerateSingle builds bills with this constructor and an object initializer, then sets
        /// the remaining fields one by one.
        /// </summary>
        public LinearAnalysisBill()
        {
        }
        #endregion //构造

        #region 属性

        /// <summary>
        /// 测量系统名称
        /// </summary>
        [Label("测量系统名称")]
        public static readonly Property<string> NameProperty = P<LinearAnalysisBill>.RegisterView<string>(e => e.Name, p => p.MsaPlan.Name);

        /// <summary>
        /// 测量系统名称
        /// </summary>
        public string Name
        {
            // Name has only a getter because it is a view property taken from MsaPlan.Name. It is
            // filled when a query asks for view properties, as GetBaseList does with
            // LoadWithViewProperty.
            get { return GetProperty(NameProperty); }
        }
        /// <summary>
        /// 样本名称
        /// </summary>
        [Label("样本名称")]
        public static readonly Property<string> SampleNameProperty = P<LinearAnalysisBill>.Register<string>(e => e.SampleName);

        /// <summary>
        /// 样本名称
        /// </summary>
        public string SampleName
        {
            get { return GetProperty(SampleNameProperty); }
            // SampleName is copied from the plan's SampleName when the bill is generated.
            set { SetProperty( SampleNameProperty,value); }
        }
        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<LinearAnalysisBill>.Register<int>(e => e.SampleQty);

        /// <summary>
        /// 样本数
        /// </summary>
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            // SampleQty comes from the plan. SampleIndex on each LinearAnalysisBillValue numbers
            // the samples of this bill.
            set { SetProperty( SampleQtyProperty,value); }
        }
        /// <summary>
        /// 测量次数
        /// </summary>
        [Label("测量次数")]
        public static readonly Property<int> MeasureQtyProperty = P<LinearAnalysisBill>.Register<int>(e => e.MeasureQty);

        /// <summary>
        /// 测量次数
        /// </summary>
        public int MeasureQty
        {
            get { return GetProperty(MeasureQtyProperty); }
            // MeasureQty is copied from the plan. InspectIndex on each value numbers the
            // measurements taken of a sample.
            set { SetProperty( MeasureQtyProperty,value); }
        }
        /// <summary>
        /// 过程变差
        /// </summary>
        [Label("过程变差")]
        public static readonly Property<double?> ProcessVariationProperty = P<LinearAnalysisBill>.Register<double?>(e => e.ProcessVariation);

        /// <summary>
        /// 过程变差
        /// </summary>
        public double? ProcessVariation
        {
            get { return GetProperty(ProcessVariationProperty); }
            // ProcessVariation is nullable and copied unchanged from the plan, so it stays null
            // when the plan has none.
            set { SetProperty( ProcessVariationProperty,value); }
        }
        /// <summary>
        /// 置信度
        /// </summary>
        [Label("置信度")]
        public static readonly Property<double> ConfidenceDegreeProperty = P<LinearAnalysisBill>.Register<double>(e => e.ConfidenceDegree);

        /// <summary>
        /// 置信度
        /// </summary>
        public double ConfidenceDegree
        {
            get { return GetProperty(ConfidenceDegreeProperty); }
            // ConfidenceDegree is a non-nullable double, so a bill built without it holds 0.
            set { SetProperty( ConfidenceDegreeProperty,value); }
        }
        /// <summary>
        /// 结果Id
        /// </summary>
        public static readonly IRefIdProperty ResultIdProperty = P<LinearAnalysisBill>.RegisterRefId<double>(e => e.ResultId, ReferenceType.Normal);

        /// <summary>
        /// 结果Id
        /// </summary>
        public double? ResultId
        {
            // A null ResultId means no result is linked. GetLinearAnalysisResult joins on this
            // column, so such a bill yields a null result.
            get { return GetRefNullableId(ResultIdProperty); }
            set { SetRefNullableId(ResultIdProperty, value); }
        }

        /// <summary>
        /// 结果
        /// </summary>
        public static readonly RefEntityProperty<LinearAnalysisResult> ResultProperty = P<LinearAnalysisBill>.RegisterRef<LinearAnalysisResult>(e => e.Result, ResultIdProperty);

        /// <summary>
        /// 结果
        /// </summary>
        public LinearAnalysisResult Result
        {
            get { return GetRefEntity(ResultProperty); }
            // Result is registered against ResultIdProperty, so the entity reference and the
            // nullable id describe the same link to a LinearAnalysisResult.
            set { SetRefEntity(ResultProperty, value); }
        }

        /// <summary>
        /// 观测值列表
        /// </summary>
        public static readonly ListProperty<EntityList<LinearAnalysisBillValue>> ValueListProperty = P<LinearAnalysisBill>.RegisterList<EntityList<LinearAnalysisBillValue>>(e => e.ValueList);

        /// <summary>
        /// 观测值列表
        /// </summary>
        public EntityList<LinearAnalysisBillValue> ValueList
        {
            // The list has no setter. GetLazyList loads the child values on first access, and
            // callers change the returned list in place.
            get { return GetLazyList(ValueListProperty); }
        }
        /// <summary>
        /// TV计算方式
        /// </summary>
        [Label("TV计算方式")]
        public static readonly Property<TvCalMethod> TvCalMethodProperty = P<LinearAnalysisBill>.Register<TvCalMethod>(e => e.TvCalMethod);

        /// <summary>
        /// TV计算方式
        /// </summary>
        public TvCalMethod TvCalMethod
        {
            get { return GetProperty(TvCalMethodProperty); }
            // The type is non-nullable, so GenerateSingle rejects a plan whose TvCalMethod is null
            // before it casts the value into this property.
            set { SetProperty( TvCalMethodProperty,value); }
        }


        #endregion // 属性
    }
}
