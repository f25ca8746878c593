/*
 * Query object for ForecastOrderFore rows: it carries item code and name values and, when fetched,
 * delegates the whole lookup to ForecastReportController.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

using CYVIVO.APS.Kitting.ForecastReports.Enums;

namespace CYVIVO.APS.Kitting.ForecastReports
{
	/// <summary>
	/// 预测订单冲销明细主表(QueryViewModel)
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("预测订单冲销明细主表视图模型查询")]
	public class ForecastOrderForeCriteria : Criteria
	{
		/// <summary>
		/// 物料编码
		/// </summary>		
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ForecastOrderForeCriteria>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
			
		/// <summary>
		/// 物料名称
		/// </summary>		
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ForecastOrderForeCriteria>.Register(e => e.ItemName);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}
			
		/// <summary>
		/// 提取实体集合
		/// </summary>
		/// <returns>实体集合</returns>
		protected override EntityList Fetch()
		{	
			// The controller is resolved from the runtime service container on each fetch. This
			// criteria object itself is passed, so the controller reads ItemCode and ItemName from
			// it, and the list it returns goes back unchanged.
			var ets = AppRuntime.Service.Resolve<ForecastReportController>().FetchForecastOrderForeReports(this);

			return ets;
		}
	}
}
