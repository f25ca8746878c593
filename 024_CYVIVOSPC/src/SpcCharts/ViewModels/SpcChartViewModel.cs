/*
 * Root view model for a control chart run, queried through SpcChartCriteria. It owns two child
 * lists, sample data and take records, plus a single CustomVariablesViewModel. Each list's
 * DataProvider calls one of the loaders below, and both loaders return new empty lists, so loading
 * yields an empty list.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.SPC.SpcCharts.ViewModels
{
	/// <summary>
	/// 控制图运行详情
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("控制图运行ViewModel")]
	[ConditionQueryType(typeof(SpcChartCriteria))]
	public class SpcChartViewModel : ViewModel
	{
		/// <summary>字段。</summary>
		#region Properties

		/// <summary>
		/// <para>设置或获取抽样数据属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应多个的缓存数据，自动生成外键关系</para>
		/// </summary>
		[Label("抽样数据")]
		public static readonly ListProperty<EntityList<SampleDataViewModel>> SampleDataListProperty = P<SpcChartViewModel>.RegisterList(e => e.SampleDataList, new ListPropertyMeta { HasManyType = HasManyType.ExclusiveAssociated, DataProvider = new ListLoaderProvider(e => (e as SpcChartViewModel).LoadSampleDataList()) });
		/// <summary>
		/// ExclusiveAssociated list whose DataProvider calls LoadSampleDataList; there is no
		/// setter, so entries are added to the list that GetLazyList returns.
		/// </summary>
		public EntityList<SampleDataViewModel> SampleDataList
		{
			get {
				return GetLazyList(SampleDataListProperty);
			}
		}

		/// <summary>
		/// <para>设置或获取抛点记录属性值。</para>
		/// <para>规则：- 对被引用者的引用，对应多个的缓存数据，自动生成外键关系</para>
		/// </summary>
		[Label("抛点记录")]
		public static readonly ListProperty<EntityList<TakeRecordViewModel>> TakeRecordListProperty = P<SpcChartViewModel>.RegisterList(e => e.TakeRecordList, new ListPropertyMeta { HasManyType = HasManyType.ExclusiveAssociated, DataProvider = new ListLoaderProvider(e => (e as SpcChartViewModel).LoadProductCategoryList()) });
		/// <summary>
		/// Its DataProvider calls LoadProductCategoryList, which is the loader that supplies take
		/// records.
		/// </summary>
		public EntityList<TakeRecordViewModel> TakeRecordList
		{
			get {
				return GetLazyList(TakeRecordListProperty);
			}
		}

		/// <summary>
		/// <para>设置或获取自定义参数属性值。</para>
		/// <para>规则：- 对被拥有者的套载，对应一个的缓存数据，对应关系需要自动生成</para>
		/// </summary>
		[Label("自定义参数")]
		public static readonly Property<CustomVariablesViewModel> CustomVariablesProperty = P<SpcChartViewModel>.Register(e => e.CustomVariables);
		public CustomVariablesViewModel CustomVariables
		{
			get {
				return GetProperty(CustomVariablesProperty);
			}
			set {
				this.SetProperty(CustomVariablesProperty, value);
			}
		}

		#endregion

		/// <summary>加载器。</summary>
		#region Loaders

		/// <summary>
		/// 按当前对象的条件加载Entity属性“抽样数据”的值。
		/// </summary>
		/// <returns>返回级联加载的抽样数据数据列表。</returns>
		private EntityList<SampleDataViewModel> LoadSampleDataList()
		{
			// Returns a fresh empty list and reads nothing from the entity, so this loader never
			// brings in stored samples.
			return new EntityList<SampleDataViewModel>();
		}

		/// <summary>
		/// 按当前对象的条件加载Entity属性“抛点记录”的值。
		/// </summary>
		/// <returns>返回级联加载的抛点记录数据列表。</returns>
		private EntityList<TakeRecordViewModel> LoadProductCategoryList()
		{
			// Also returns a fresh empty list; TakeRecordViewModel rows point back to a run
			// through SpcChartViewModelIdProperty.
			return new EntityList<TakeRecordViewModel>();
		}

		#endregion
	}
}
