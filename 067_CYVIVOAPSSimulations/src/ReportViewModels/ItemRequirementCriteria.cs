/*
 * Holds the report's filters as registered properties and defaults the end date to one week after
 * the host date. It also keeps static column lists that shape the report tables. Fetch passes
 * itself to ItemRequirementController and wraps the returned summary and detail tables in one
 * ItemRequirementViewModel. Find simply calls Fetch.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.DataPortal;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
	[Serializable]
	[CYVIVO.QueryEntity]
	[CYVIVO.ObjectModel.Label("物料需求报表")]
	public class ItemRequirementCriteria : Criteria
	{
		/// <summary>
		/// Matched as a substring of each detail's ProductOrderCode after trailing percent signs
		/// are stripped.
		/// </summary>
		[CYVIVO.ObjectModel.Label("生产订单编号")]
		public static readonly Property<string> ProductOrderProperty = P<ItemRequirementCriteria>.Register(e => e.ProductOrder);
		public string ProductOrder
		{
			get { return GetProperty(ProductOrderProperty); }
			set { SetProperty(ProductOrderProperty, value); }
		}

		/// <summary>
		/// Rows in both report tables are kept only if their item-code column contains this value.
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料编号")]
		public static readonly Property<string> ItemCodeProperty = P<ItemRequirementCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		[CYVIVO.ObjectModel.Label("制程类型")]
		public static readonly Property<string> ProcessTechTypeProperty = P<ItemRequirementCriteria>.Register(e => e.ProcessTechType);
		public string ProcessTechType
		{
			get { return GetProperty(ProcessTechTypeProperty); }
			set { SetProperty(ProcessTechTypeProperty, value); }
		}

		/// <summary>
		/// Resolved by name or code to workshop ids, whose facilities limit the tasks kept.
		/// </summary>
		[CYVIVO.ObjectModel.Label("所属车间")]
		public static readonly Property<string> WorkShopProperty = P<ItemRequirementCriteria>.Register(e => e.WorkShop);
		public string WorkShop
		{
			get { return GetProperty(WorkShopProperty); }
			set { SetProperty(WorkShopProperty, value); }
		}

		/// <summary>
		/// Overwritten with the host date by ItemRequirementController before use, so a value set
		/// here has no effect on the report.
		/// </summary>
		[CYVIVO.ObjectModel.Label("计划开始日期")]
		public static readonly Property<DateTime?> PlanBeginDateProperty = P<ItemRequirementCriteria>.Register(e => e.PlanBeginDate);
		public DateTime? PlanBeginDate
		{
			get { return GetProperty(PlanBeginDateProperty); }
			set { SetProperty(PlanBeginDateProperty, value); }
		}

		/// <summary>
		/// The controller reads this with .Value, so it must not be null; the constructor gives it
		/// a value.
		/// </summary>
		[CYVIVO.ObjectModel.Label("计划结束日期")]
		public static readonly Property<DateTime?> PlanEndDateProperty = P<ItemRequirementCriteria>.Register(e => e.PlanEndDate);
		public DateTime? PlanEndDate
		{
			get { return GetProperty(PlanEndDateProperty); }
			set { SetProperty(PlanEndDateProperty, value); }
		}

		/// <summary>
		/// When set, only task details with a FinishedAmount of zero remain.
		/// </summary>
		[CYVIVO.ObjectModel.Label("排除生产中计划")]
		public static readonly Property<bool> ExcludeProductionProperty = P<ItemRequirementCriteria>.Register(e => e.ExcludeProduction);
		public bool ExcludeProduction
		{
			get { return GetProperty(ExcludeProductionProperty); }
			set { SetProperty(ExcludeProductionProperty, value); }
		}

		/// <summary>
		/// When set, only tasks in Ready status remain, which also drops any other non-closed
		/// status.
		/// </summary>
		[CYVIVO.ObjectModel.Label("排除已下达计划")]
		public static readonly Property<bool> ExcludeReleaseProperty = P<ItemRequirementCriteria>.Register(e => e.ExcludeRelease);
		public bool ExcludeRelease
		{
			get { return GetProperty(ExcludeReleaseProperty); }
			set { SetProperty(ExcludeReleaseProperty, value); }
		}

		/// <summary>
		/// Sets the window end to the host date plus seven days at midnight; for example, host time
		/// day 3 at 15:00 gives day 10 at 00:00.
		/// </summary>
		public ItemRequirementCriteria()
		{
			var time = Service.Resolve<HostController>().GetHostTime();
			time = time.AddDays(7);
			PlanEndDate = time.Date;
		}

		public static List<string> SummaryTypeRowList { get; set; } = new List<string> { "日需求量", "库存量", "差距" };

		public static List<string> SummaryColList { get; set; } = new List<string> { "物料编号", "物料名称", "单位", "来源类型", "基本分类", "规格型号", "总需求量", "项目" };

		public static List<string> SummarySortColList { get; set; } = new List<string> { "物料编号", "物料名称", "单位", "规格型号" };
		public static List<string> DetailGroupColList { get; set; } = new List<string> { "物料编号" };

		/// <summary>
		/// These fourteen fixed detail columns come before the date columns. The entry at position
		/// 4 is the one FilterTable checks.
		/// </summary>
		public static List<string> DetailColList { get; set; } = new List<string> { "制程工艺", "生产资源", "生产订单号", "工艺单号", "物料编号", "物料名称", "工艺定额(s)", "订单数量", "计划数量", "开始日期", "结束日期", "工厂交期", "客户交期", "总需求量" };
		public static List<string> DetailSortColList { get; set; } = new List<string> { "制程工艺", "生产资源", "生产订单号", "工艺单号", "物料编号", "物料名称", "工艺定额(s)", "订单数量", "计划数量", "开始日期", "结束日期", "工厂交期", "客户交期" };

		/// <summary>
		/// Returns a one-element list. Reading the tables by index relies on the controller adding
		/// the summary table before the detail table.
		/// </summary>
		protected override EntityList Fetch()
		{
			var lst = new EntityList<ItemRequirementViewModel>();
			var vm = new ItemRequirementViewModel();
			vm.Criteria = this;

			var table = Service.Resolve<ItemRequirementController>().GetItemRequirementTable(this);
			vm.RequirementSummaryTable = table.Tables[0];
			vm.RequirementDetailTable = table.Tables[1];
			lst.Add(vm);
			return lst;
		}

		public EntityList Find()
		{
			return Fetch();
		}
	}


}
