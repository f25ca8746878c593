/*
 * Defines one observation of a linear analysis bill as a child entity. Each row holds a measured
 * value and a reference value, placed by a sample index and a measurement index. It belongs to its
 * bill through a parent reference on LinearAnalysisBillId, which is the child side of
 * LinearAnalysisBill.ValueList. LinearAnalysisBillValueDao.DeleteValues removes rows by that same
 * column.
 */
using CYVIVO.ObjectModel;

using CYVIVO.Domain;
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MSA.LinearAnalysis
{
    [Serializable]
    [ChildEntity]
    [Label("线性分析观测值")]
    public class LinearAnalysisBillValue : DataEntity
    {
        #region 构造
        public LinearAnalysisBillValue()
        {
        }
        #endregion //构造

        #region 属性

        /// <summary>
        /// 样本序号
        /// </summary>
        [Label("样本序号")]
        public static readonly Property<int> SampleIndexProperty = P<LinearAnalysisBillValue>.Register<int>(e => e.SampleIndex);

        /// <summary>
        /// 样本序号
        /// </summary>
        public int SampleIndex
        {
            get { return GetProperty(SampleIndexProperty); }
            // SampleIndex places the row among the SampleQty samples of its bill.
            set { SetProperty( SampleIndexProperty,value); }
        }
        /// <summary>
        /// 测量次数序号
        /// </summary>
        [Label("测量次数序号")]
        public static readonly Property<int> InspectIndexProperty = P<LinearAnalysisBillValue>.Register<int>(e => e.InspectIndex);

        /// <summary>
        /// 测量次数序号
        /// </summary>
        public int InspectIndex
        {
            get { return GetProperty(InspectIndexProperty); }
            // InspectIndex places the row among the MeasureQty measurements of one sample.
            set { SetProperty( InspectIndexProperty,value); }
        }
        /// <summary>
        /// 测量值
        /// </summary>
        [Label("测量值")]
        public static readonly Property<double?> ValueProperty = P<LinearAnalysisBillValue>.Register<double?>(e => e.Value);

        /// <summary>
        /// 测量值
        /// </summary>
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            // Value is nullable, so a row can exist before a measurement is stored in it.
            set { SetProperty( ValueProperty,value); }
        }
        /// <summary>
        /// 参考值
        /// </summary>
        [Label("参考值")]
        public static readonly Property<double?> RefValueProperty = P<LinearAnalysisBillValue>.Register<double?>(e => e.RefValue);

        /// <summary>
        /// 参考值
        /// </summary>
        public double? RefValue
        {
            get { return GetProperty(RefValueProperty); }
            // RefValue is nullable, like Value, and is kept next to the measured value on the same
            // row.
            set { SetProperty( RefValueProperty,value); }
        }
        /// <summary>
        /// 线性分析单据Id
        /// </summary>
        public static readonly IRefIdProperty LinearAnalysisBillIdProperty = P<LinearAnalysisBillValue>.RegisterRefId<double>(e => e.LinearAnalysisBillId, ReferenceType.Parent);

        /// <summary>
        /// 线性分析单据Id
        /// </summary>
        public double LinearAnalysisBillId
        {
            // Unlike ResultId on the bill, this id is non-nullable and registered as a Parent
            // reference, so every value row needs an owning bill.
            get { return GetRefId(LinearAnalysisBillIdProperty); }
            set { SetRefId(LinearAnalysisBillIdProperty, value); }
        }

        /// <summary>
        /// 线性分析单据
        /// </summary>
        public static readonly RefEntityProperty<LinearAnalysisBill> LinearAnalysisBillProperty = P<LinearAnalysisBillValue>.RegisterRef<LinearAnalysisBill>(e => e.LinearAnalysisBill, LinearAnalysisBillIdProperty);

        /// <summary>
        /// 线性分析单据
        /// </summary>
        public LinearAnalysisBill LinearAnalysisBill
        {
            get { return GetRefEntity(LinearAnalysisBillProperty); }
            // The LinearAnalysisBill reference is registered against LinearAnalysisBillIdProperty,
            // so it points to the same bill as the id.
            set { SetRefEntity(LinearAnalysisBillProperty, value); }
        }


        #endregion // 属性
    }
}
