/*
 * Defines one observation of a stability run, a child row of a bill. The row holds a sample
 * position, a measurement round, and an optional measured value. The analysis service creates
 * these rows from posted JSON, numbering both indexes from 1. It later groups them by round and
 * orders them by sample to rebuild the value grid. Each row is tied to its bill by a parent
 * reference, so rows belong to and live under that bill.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MSA.StabilityAnalysis
{
    /// <summary>
    /// 稳定性分析观测值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("稳定性分析观测值")]
    public class StabilityAnalysisBillValue : DataEntity
    {
        /// <summary>
        /// 样本序号
        /// </summary>
        [Label("样本序号")]
        public static readonly Property<int> SampleIndexProperty = P<StabilityAnalysisBillValue>.Register<int>(e => e.SampleIndex);
        public int SampleIndex
        {
            get { return GetProperty(SampleIndexProperty); }
            set { SetProperty(SampleIndexProperty, value); }
        }

        /// <summary>
        /// 测量次数序号
        /// </summary>
        [Label("测量次数序号")]
        public static readonly Property<int> InspectIndexProperty = P<StabilityAnalysisBillValue>.Register<int>(e => e.InspectIndex);
        public int InspectIndex
        {
            get { return GetProperty(InspectIndexProperty); }
            set { SetProperty(InspectIndexProperty, value); }
        }

        /// <summary>
        /// 测量值
        /// </summary>
        [Label("测量值")]
        public static readonly Property<double?> ValueProperty = P<StabilityAnalysisBillValue>.Register<double?>(e => e.Value);
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 关联稳定性分析单据
        /// </summary>
        public static readonly IRefIdProperty StabilityAnalysisBillIdProperty = P<StabilityAnalysisBillValue>.RegisterRefId<double>(e => e.StabilityAnalysisBillId, ReferenceType.Parent);
        public static readonly RefEntityProperty<StabilityAnalysisBill> StabilityAnalysisBillProperty = P<StabilityAnalysisBillValue>.RegisterRef<StabilityAnalysisBill>(e => e.StabilityAnalysisBill, StabilityAnalysisBillIdProperty);
        public double StabilityAnalysisBillId
        {
            get { return (double)GetRefId(StabilityAnalysisBillIdProperty); }
            set { SetRefId(StabilityAnalysisBillIdProperty, value); }
        }

        public StabilityAnalysisBill StabilityAnalysisBill
        {
            get { return GetRefEntity(StabilityAnalysisBillProperty); }
            set { SetRefEntity(StabilityAnalysisBillProperty, value); }
        }
    }
}
