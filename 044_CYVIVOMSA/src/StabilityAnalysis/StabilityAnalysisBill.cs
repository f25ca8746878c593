/*
 * Defines the stability analysis bill, the root record of one stability run under an MSA plan. It
 * extends the shared analysis-bill base with the run's counts, reference value, an optional link
 * to a computed result, and a lazily loaded list of observation rows. The generate service fills
 * these fields from a plan. The analysis service then writes observation rows and reads them back
 * to build the average and range table. The measurement system name is not stored on the bill; it
 * is read through the plan reference.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.GrrAnalysis;
using CYVIVO.MSA.Plans;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace CYVIVO.MSA.StabilityAnalysis
{
    /// <summary>
    /// 稳定性分析单据
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [EntityWithConfig(typeof(NoConfig))]
    [Label("稳定性分析单据")]
    public class StabilityAnalysisBill : MsaAnalysisBillBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("测量系统名称")]
        public static readonly Property<string> NameProperty = P<StabilityAnalysisBill>.RegisterView<string>(e => e.Name, p => p.MsaPlan.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
        }

        /// <summary>
        /// 测试次数
        /// </summary>
        [Label("测试次数")]
        public static readonly Property<int> MeasureQtyProperty = P<StabilityAnalysisBill>.Register<int>(e => e.MeasureQty);
        public int MeasureQty
        {
            get { return GetProperty(MeasureQtyProperty); }
            set { SetProperty(MeasureQtyProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<StabilityAnalysisBill>.Register<int>(e => e.SampleQty);
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }

        /// <summary>
        /// 默认观测值列
        /// </summary>
        [Label("默认观测值列")]
        public static readonly Property<int?> DefaultColumnsProperty = P<StabilityAnalysisBill>.Register<int?>(e => e.DefaultColumns);
        public int? DefaultColumns
        {
            get { return GetProperty(DefaultColumnsProperty); }
            set { SetProperty(DefaultColumnsProperty, value); }
        }

        /// <summary>
        /// 参考值
        /// </summary>
        [Label("参考值")]
        public static readonly Property<double> RefValueProperty = P<StabilityAnalysisBill>.Register<double>(e => e.RefValue);
        public double RefValue
        {
            get { return GetProperty(RefValueProperty); }
            set { SetProperty(RefValueProperty, value); }
        }

        /// <summary>
        /// 稳定性分析结果
        /// </summary>
        public static readonly IRefIdProperty ResultIdProperty = P<StabilityAnalysisBill>.RegisterRefId<double>(e => e.ResultId, ReferenceType.Normal);
        public static readonly RefEntityProperty<StabilityAnalysisResult> ResultProperty = P<StabilityAnalysisBill>.RegisterRef<StabilityAnalysisResult>(e => e.Result, ResultIdProperty);
        public double? ResultId
        {
            get { return (double?)GetRefNullableId(ResultIdProperty); }
            set { SetRefNullableId(ResultIdProperty, value); }
        }

        public StabilityAnalysisResult Result
        {
            get { return GetRefEntity(ResultProperty); }
            set { SetRefEntity(ResultProperty, value); }
        }

        /// <summary>
        /// 稳定性分析观测值
        /// </summary>
        public static readonly ListProperty<EntityList<StabilityAnalysisBillValue>> ValueListProperty = P<StabilityAnalysisBill>.RegisterList<EntityList<StabilityAnalysisBillValue>>(e => e.ValueList);
        public EntityList<StabilityAnalysisBillValue> ValueList
        {
            get { return GetLazyList(ValueListProperty); }
        }
    }
}
