/*
 * Acts as the container for the in/out/stock summary report. It holds the query criteria, a layout
 * file name and a lazily loaded list of MonthlyBalanceViewModel rows. On first read, the list
 * comes from a private loader that returns a new empty list.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.MonthlyBalances;

namespace CYVIVO.WMS.Statistics.MonthlyBalances
{
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(MonthlyBalanceViewModelCriteria))]
	[Label("进出存汇总报表")]
	public class MonthlyBalanceReportViewModel : ViewModel
	{

		#region 属性

		/// <summary>
		/// The DataProvider casts the owning entity back to this type and calls its private loader.
		/// GetLazyList runs that loader only when the list is first read.
		/// </summary>
		[Label("月结库存列表")]
		public static readonly ListProperty<EntityList<MonthlyBalanceViewModel>> InvMonthlyBalanceListProperty = P<MonthlyBalanceReportViewModel>.RegisterList(e => e.InvMonthlyBalanceList, new ListPropertyMeta() { HasManyType = HasManyType.OneToMany, DataProvider = new ListLoaderProvider(e => (e as MonthlyBalanceReportViewModel).LoadWorkOrderReachList()) });
		public EntityList<MonthlyBalanceViewModel> InvMonthlyBalanceList
		{
			get { return GetLazyList(InvMonthlyBalanceListProperty); }
		}

		/// <summary>
		/// 工单至线边仓列表
		/// </summary>
		private EntityList<MonthlyBalanceViewModel> LoadWorkOrderReachList()
		{
			// Loading produces zero rows, so any rows in the list are added to it after this first
			// load.
			return new EntityList<MonthlyBalanceViewModel>();
		}


		[Label("布局文件名")]
		public static readonly Property<string> LayoutFileNameProperty = P<MonthlyBalanceReportViewModel>.Register(e => e.LayoutFileName);
		public string LayoutFileName { get { return GetProperty(LayoutFileNameProperty); } set { SetProperty(LayoutFileNameProperty, value); } }



		/// <summary>
		/// The criteria type matches the one declared in ConditionQueryType on this class, so the
		/// report keeps the same conditions it was queried with.
		/// </summary>
		[Label("查询条件")]
		public static readonly Property<MonthlyBalanceViewModelCriteria> CriteriaProperty = P<MonthlyBalanceReportViewModel>.Register(e => e.Criteria);
		public MonthlyBalanceViewModelCriteria Criteria { get { return GetProperty(CriteriaProperty); } set { SetProperty(CriteriaProperty, value); } }

		#endregion

		#region 关联实体

		#endregion
	}
}
