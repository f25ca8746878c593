/*
 * Defines a stored entity for one sampled point of an SPC alert: when it was sampled, its average,
 * standard deviation, maximum and minimum, the raw sample values as text, and whether the point is
 * an alert point. Every field is a managed property. A static Property<T> is registered through
 * P<SpcAlertDetail>.Register, and the instance accessor reads and writes it through
 * GetProperty/SetProperty. SpcAlertDetailConfig maps these properties to table columns.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.SpcAlerts
{
	[LabelAttribute("SPC预警明细")]
	[RootEntity]
    [DisplayMember("SampleTime")]
    [Serializable]
	public class SpcAlertDetail : DataEntity
	{
		#region 常量/内部类型等

		#endregion

		#region 属性
		#region SampleTime

        /// <summary>
        /// SampleTime is a non-nullable DateTime and is also the entity's DisplayMember, so it is
        /// the value used when a detail is shown as a single item.
        /// </summary>
        [LabelAttribute("抽样时间")]
        public static readonly Property<DateTime> SampleTimeProperty = P<SpcAlertDetail>.Register(e => e.SampleTime);
        public DateTime SampleTime { get { return GetProperty(SampleTimeProperty); } set { this.SetProperty(SampleTimeProperty, value); } }
		
		#endregion

        #region AverageValue

        /// <summary>
        /// The four statistics (average, standard deviation, max, min) are decimal?, so a point can
        /// be stored with any of them left null. Nothing in this class computes them from
        /// CheckValues.
        /// </summary>
        [LabelAttribute("均值")]
        public static readonly Property<decimal?> AverageValueProperty = P<SpcAlertDetail>.Register(e => e.AverageValue);
        public decimal? AverageValue { get { return GetProperty(AverageValueProperty); } set { this.SetProperty(AverageValueProperty, value); } }

		#endregion

        #region StandardDeviation

        [LabelAttribute("标准差")]
        public static readonly Property<decimal?> StandardDeviationProperty = P<SpcAlertDetail>.Register(e => e.StandardDeviation);
        public decimal? StandardDeviation { get { return GetProperty(StandardDeviationProperty); } set { this.SetProperty(StandardDeviationProperty, value); } }

		#endregion

        #region MaxValue

        [LabelAttribute("最大值")]
        public static readonly Property<decimal?> MaxValueProperty = P<SpcAlertDetail>.Register(e => e.MaxValue);
        public decimal? MaxValue { get { return GetProperty(MaxValueProperty); } set { this.SetProperty(MaxValueProperty, value); } }

		#endregion

        #region MinValue

        [LabelAttribute("最小值")]
        public static readonly Property<decimal?> MinValueProperty = P<SpcAlertDetail>.Register(e => e.MinValue);
        public decimal? MinValue { get { return GetProperty(MinValueProperty); } set { this.SetProperty(MinValueProperty, value); } }

		#endregion

        #region CheckValues

        /// <summary>
        /// CheckValues keeps all sample values in one string. The 4000 limit here matches the
        /// HasLength(4000) column set in SpcAlertDetailConfig, so the two have to change together.
        /// </summary>
        [LabelAttribute("样本值")]
        [MaxLength(4000)]
        public static readonly Property<string> CheckValuesProperty = P<SpcAlertDetail>.Register(e => e.CheckValues);
        public string CheckValues { get { return GetProperty(CheckValuesProperty); } set { this.SetProperty(CheckValuesProperty, value); } }

		#endregion

        #region IsAlert

        [LabelAttribute("是否预警点")]
        public static readonly Property<bool> IsAlertProperty = P<SpcAlertDetail>.Register(e => e.IsAlert);
        public bool IsAlert { get { return this.GetProperty(IsAlertProperty); } set { this.SetProperty(IsAlertProperty, value); } }

		#endregion

		#region 构造函数

		public SpcAlertDetail() : base() { }
		#endregion
		#endregion


		#region 模型验证
        #endregion


		#region 关联实体

        #endregion

	}
}
