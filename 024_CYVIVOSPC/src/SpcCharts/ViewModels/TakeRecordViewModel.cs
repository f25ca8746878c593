/*
 * Child view-model row recording one take: when it was sampled, its failed and sample quantities,
 * and the SpcChartViewModel run it belongs to. Values are kept in statically registered managed
 * properties. The run link is an id property paired with an entity reference registered against
 * it.
 */
using System;

using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.SPC.SpcCharts.ViewModels
{
	/// <summary>
	/// 抛点记录模型
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("抛点记录ViewModel")]
	public class TakeRecordViewModel : ViewModel
	{
		/// <summary>字段。</summary>
		#region Properties

		/// <summary>
		/// <para>设置或获取抽样时间属性值。</para>
		/// <para>规则：- 无</para>
		/// </summary>
		[Label("抽样时间")]
		public static readonly Property<Nullable<DateTime>> SamplingTimeProperty = P<TakeRecordViewModel>.Register(e => e.SamplingTime);
		/// <summary>
		/// Nullable, so a record can exist without a sampling time.
		/// </summary>
		public Nullable<DateTime> SamplingTime
		{
			get {
				return GetProperty(SamplingTimeProperty);
			}
			set {
				this.SetProperty(SamplingTimeProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取不合格数属性值。</para>
		/// <para>规则：- 无</para>
		/// </summary>
		[Label("不合格数")]
		public static readonly Property<string> FailQtyProperty = P<TakeRecordViewModel>.Register(e => e.FailQty);
		/// <summary>
		/// FailQty and SampleQty are strings, so any arithmetic such as a failure ratio needs
		/// parsing by the caller, and non-numeric text is not rejected here.
		/// </summary>
		public string FailQty
		{
			get {
				return GetProperty(FailQtyProperty);
			}
			set {
				this.SetProperty(FailQtyProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取样本数属性值。</para>
		/// <para>规则：- 无</para>
		/// </summary>
		[Label("样本数")]
		public static readonly Property<string> SampleQtyProperty = P<TakeRecordViewModel>.Register(e => e.SampleQty);
		public string SampleQty
		{
			get {
				return GetProperty(SampleQtyProperty);
			}
			set {
				this.SetProperty(SampleQtyProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取控制图运行的Id属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应一个的缓存数据</para>
		/// </summary>
		[Label("控制图运行")]
		public static readonly IRefIdProperty SpcChartViewModelIdProperty = P<TakeRecordViewModel>.RegisterRefId(e => e.SpcChartViewModelId, ReferenceType.Long);
		/// <summary>
		/// The getter casts the reference id to double, and the setter passes the double to
		/// SetRefId; this is the id of the owning run.
		/// </summary>
		public double SpcChartViewModelId
		{
			get {
				return (double)GetRefId(SpcChartViewModelIdProperty);
			}
			set {
				SetRefId(SpcChartViewModelIdProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取控制图运行详情属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应一个的缓存数据</para>
		/// </summary>
		public static readonly RefEntityProperty<SpcChartViewModel> SpcChartViewModelProperty = P<TakeRecordViewModel>.RegisterRef(e => e.SpcChartViewModel, SpcChartViewModelIdProperty);
		/// <summary>
		/// Registered against SpcChartViewModelIdProperty, so setting the entity and setting the id
		/// both go through the same reference id property.
		/// </summary>
		public SpcChartViewModel SpcChartViewModel
		{
			get {
				return GetRefEntity(SpcChartViewModelProperty);
			}
			set {
				SetRefEntity(SpcChartViewModelProperty, value);
			}
		}

		#endregion

	}
}
