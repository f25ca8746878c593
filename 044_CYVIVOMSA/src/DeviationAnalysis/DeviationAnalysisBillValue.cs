/*
 * Holds one observation of a bias bill as a child entity: a sample index, a measurement-run index
 * and a nullable measured value, linked to its parent bill by a parent-type reference. The
 * parent's ValueList exposes these rows, DeviationAnalysisBillValueDao deletes them by bill id,
 * and the config maps them to MSA_DEV_BILL_VAL.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.MSA.DeviationAnalysis
{
    [Serializable]
    [ChildEntity]
    [Label("偏倚分析观测值")]
    public class DeviationAnalysisBillValue : DataEntity
    {
        #region 实体属性

        [Label("样本序号")]
        public static readonly Property<int> SampleIndexProperty = P<DeviationAnalysisBillValue>.Register(e => e.SampleIndex);
        public int SampleIndex
        {
            get => GetProperty(SampleIndexProperty);
            set => this.SetProperty(SampleIndexProperty, value);
        }


        [Label("测量次数序号")]
        public static readonly Property<int> InspectIndexProperty = P<DeviationAnalysisBillValue>.Register(e => e.InspectIndex);
        public int InspectIndex
        {
            get => GetProperty(InspectIndexProperty);
            set => this.SetProperty(InspectIndexProperty, value);
        }


        [Label("测量值")]
        public static readonly Property<double?> ValueProperty = P<DeviationAnalysisBillValue>.Register(e => e.Value);
        public double? Value
        {
            get => GetProperty(ValueProperty);
            set => this.SetProperty(ValueProperty, value);
        }

        #endregion 实体属性

        #region 引用属性

        /// <summary>
        /// ReferenceType.Parent makes the bill the owner of this row, and the id is non-nullable,
        /// so each row must belong to a bill.
        /// </summary>
        public static readonly IRefIdProperty DeviationAnalysisBillIdProperty = P<DeviationAnalysisBillValue>.RegisterRefId(e => e.DeviationAnalysisBillId, ReferenceType.Parent);
        public double DeviationAnalysisBillId
        {
            get => (double)GetRefId(DeviationAnalysisBillIdProperty);
            set => SetRefId(DeviationAnalysisBillIdProperty, value);
        }
        public static readonly RefEntityProperty<DeviationAnalysisBill> DeviationAnalysisBillProperty = P<DeviationAnalysisBillValue>.RegisterRef(e => e.DeviationAnalysisBill, DeviationAnalysisBillIdProperty);
        public DeviationAnalysisBill DeviationAnalysisBill
        {
            get => GetRefEntity(DeviationAnalysisBillProperty);
            set => SetRefEntity(DeviationAnalysisBillProperty, value);
        }

        #endregion 引用属性

    }

    class DeviationAnalysisBillValueConfig : EntityConfig<DeviationAnalysisBillValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_DEV_BILL_VAL").MapAllProperties();
        }
    }
}
