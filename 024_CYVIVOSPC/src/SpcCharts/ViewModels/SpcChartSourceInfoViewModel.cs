/*
 * Child view-model entity holding one name/value row of raw data and a reference to the
 * SpcChartDetailViewModel it belongs to. Each value lives in a statically registered managed
 * property, and the accessors only read or write through GetProperty/SetProperty or the reference
 * helpers.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.SPC.SpcCharts.ViewModels
{
	/// <summary>
	/// 原始数据模型
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("原始数据")]
	public class SpcChartSourceInfoViewModel : ViewModel
	{
		/// <summary>字段。</summary>
		#region Properties

		/// <summary>
		/// <para>设置或获取名称属性值。</para>
		/// <para>规则：- 无</para>
		/// </summary>
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<SpcChartSourceInfoViewModel>.Register(e => e.Name);
		public string Name
		{
			get {
				return GetProperty(NameProperty);
			}
			set {
				this.SetProperty(NameProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取值属性值。</para>
		/// <para>规则：- 无</para>
		/// </summary>
		[Label("值")]
		public static readonly Property<string> ValueProperty = P<SpcChartSourceInfoViewModel>.Register(e => e.Value);
		public string Value
		{
			get {
				return GetProperty(ValueProperty);
			}
			set {
				this.SetProperty(ValueProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取控制图运行的Id属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应一个的缓存数据</para>
		/// </summary>
		[Label("控制图运行")]
		public static readonly IRefIdProperty SpcChartDetailViewModelIdProperty = P<SpcChartSourceInfoViewModel>.RegisterRefId(e => e.SpcChartDetailViewModelId, ReferenceType.Long);
		/// <summary>
		/// The getter casts the value from GetRefId to double, and the setter hands the double
		/// straight to SetRefId, even though the id is registered as ReferenceType.Long.
		/// </summary>
		public double SpcChartDetailViewModelId
		{
			get {
				return (double)GetRefId(SpcChartDetailViewModelIdProperty);
			}
			set {
				SetRefId(SpcChartDetailViewModelIdProperty, value);
			}
		}

		/// <summary>
		/// <para>设置或获取控制图详情属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应一个的缓存数据</para>
		/// </summary>
		public static readonly RefEntityProperty<SpcChartDetailViewModel> SpcChartDetailViewModelProperty = P<SpcChartSourceInfoViewModel>.RegisterRef(e => e.SpcChartDetailViewModel, SpcChartDetailViewModelIdProperty);
		/// <summary>
		/// Registered against SpcChartDetailViewModelIdProperty, so this entity reference and the
		/// id above both go through the same reference id property.
		/// </summary>
		public SpcChartDetailViewModel SpcChartDetailViewModel
		{
			get {
				return GetRefEntity(SpcChartDetailViewModelProperty);
			}
			set {
				SetRefEntity(SpcChartDetailViewModelProperty, value);
			}
		}

		#endregion
	}
}
