/*
 * Defines one GRR observation. Each observation is a measured value identified by sample,
 * measurement and judge indexes, plus the judge's name. It is a child entity owned by a
 * GrrAnalysisBill through a parent reference and is reached from the bill's ValueList. The config
 * class maps it to table MSA_GRR_BILL_VAL. Unlike the bill's config, it does not enable phantoms.
 */
using CYVIVO.Common;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.GrrAnalysis
{
    [Serializable]
    [ChildEntity]
    [Label("GRR分析观测值")]
    public class GrrAnalysisBillValue : DataEntity
    {
        /// <summary>
        /// 样本序号
        /// </summary>
        [Label("样本序号")]
        public static readonly Property<int?> SampleIndexProperty = P<GrrAnalysisBillValue>.Register(e => e.SampleIndex);
        /// <summary>
        /// SampleIndex is nullable while the measurement and judge indexes are not, so only the
        /// sample position can be left unset.
        /// </summary>
        public int? SampleIndex
        {
            get { return GetProperty(SampleIndexProperty); }
            set { SetProperty(SampleIndexProperty, value); }
        }
        /// <summary>
        /// 测量次数序号
        /// </summary>
        [Label("测量次数序号")]
        public static readonly Property<int> InspectIndexProperty = P<GrrAnalysisBillValue>.Register(e => e.InspectIndex);
        /// <summary>
        /// InspectIndex is a non-nullable int and reads as 0 if never assigned.
        /// </summary>
        public int InspectIndex
        {
            get { return GetProperty(InspectIndexProperty); }
            set { SetProperty(InspectIndexProperty, value); }
        }
        /// <summary>
        /// 测量值
        /// </summary>
        [Label("测量值")]
        public static readonly Property<double?> ValueProperty = P<GrrAnalysisBillValue>.Register(e => e.Value);
        /// <summary>
        /// Value is nullable, so an observation row can exist before or without a recorded
        /// measurement.
        /// </summary>
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
        /// <summary>
        /// 评价人序号
        /// </summary>
        [Label("评价人序号")]
        public static readonly Property<int> JudgePersonIndexProperty = P<GrrAnalysisBillValue>.Register(e => e.JudgePersonIndex);
        /// <summary>
        /// The judge is identified both by index and by a stored name, and the two are set
        /// independently.
        /// </summary>
        public int JudgePersonIndex
        {
            get { return GetProperty(JudgePersonIndexProperty); }
            set { SetProperty(JudgePersonIndexProperty, value); }
        }
        /// <summary>
        /// 评价人名称
        /// </summary>
        [Label("评价人名称")]
        public static readonly Property<string> JudgePersonNameProperty = P<GrrAnalysisBillValue>.Register(e => e.JudgePersonName);
        public string JudgePersonName
        {
            get { return GetProperty(JudgePersonNameProperty); }
            set { SetProperty(JudgePersonNameProperty, value); }
        }
        public static readonly IRefIdProperty GrrAnalysisBillIdProperty = P<GrrAnalysisBillValue>.RegisterRefId(e => e.GrrAnalysisBillId, ReferenceType.Parent);
        /// <summary>
        /// The parent id is non-nullable, so every observation must belong to a bill. The Parent
        /// reference type is what ties the row to the bill's ValueList.
        /// </summary>
        public double GrrAnalysisBillId
        {
            get { return (double)GetRefId(GrrAnalysisBillIdProperty); }
            set { SetRefId(GrrAnalysisBillIdProperty, value); }
        }
        public static readonly RefEntityProperty<GrrAnalysisBill> GrrAnalysisBillProperty = P<GrrAnalysisBillValue>.RegisterRef(e => e.GrrAnalysisBill, GrrAnalysisBillIdProperty);
        /// <summary>
        /// The parent bill entity is resolved through GrrAnalysisBillIdProperty.
        /// </summary>
        public GrrAnalysisBill GrrAnalysisBill
        {
            get { return GetRefEntity(GrrAnalysisBillProperty); }
            set { SetRefEntity(GrrAnalysisBillProperty, value); }
        }

    }

    class GrrAnalysisBillValueConfig : EntityConfig<GrrAnalysisBillValue>
    {
        protected override void ConfigMeta()
        {
            // Maps every declared property to table MSA_GRR_BILL_VAL.
            Meta.MapTable("MSA_GRR_BILL_VAL").MapAllProperties();
        }
    }
}
