/*
 * Builds a material requirement report for a planning window as a DataSet that holds a summary
 * table and a detail table. GetItemRequirementTable creates both tables with fixed columns plus
 * one decimal column per day. It loads a Simulation over a padded window, picks production task
 * details through the criteria filters, and has ItemRequirementPool fill the rows. It then drops
 * rows by item code. GetProductBomDetail and GetItemInventoryList are separate queries: one for
 * bill-of-material lines, the other for opening stock plus incoming supply per day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Common;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.APS.Kitting.RealtimeInventorys;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
	public class ItemRequirementController: DomainController
	{
		public virtual DataSet GetItemRequirementTable(ItemRequirementCriteria criteria)
		{
			// The begin date is always replaced by the host's current date, so any begin date the
			// caller set is ignored. PlanEndDate must already hold a value, or the .Value reads
			// below throw.
			criteria.PlanBeginDate = Service.Resolve<HostController>().GetHostTime().Date;
			var detailTable = CreateRequirementDetailTable(criteria);
			var summaryTable = CreateRequirementSummaryTable(criteria);
			// The summary table is added first and the detail table second, because
			// ItemRequirementCriteria.Fetch reads them back by index 0 and 1.
			var result = new DataSet();
			result.Tables.Add(summaryTable);
			result.Tables.Add(detailTable);

			// Trailing percent signs are stripped so the codes work as plain substring tests; for
			// example, "PO12%%" becomes "PO12". This changes the caller's criteria object in
			// place.
			criteria.ProductOrder = criteria.ProductOrder?.TrimEnd('%');
			criteria.ItemCode = criteria.ItemCode?.TrimEnd('%');
			var simulation = CreateSimulation(criteria);
			var productTasks = GetProductionTask(simulation, criteria);
			if (productTasks.Count > 0)
			{
				var poMatRequireTable = new ItemRequirementPool(simulation, productTasks);
				poMatRequireTable.LoadData(criteria.PlanBeginDate.Value, criteria.PlanEndDate.Value);
				poMatRequireTable.SetItemRequirementTable(detailTable);
				poMatRequireTable.SetItemSummaryTable(summaryTable, criteria.PlanBeginDate.Value, criteria.PlanEndDate.Value);
				// Positions 4 and 0 are where the only entry of DetailGroupColList sits in
				// DetailColList and SummaryColList, so both tables are filtered on that same
				// column.
				FilterTable(detailTable, 4, criteria);
				FilterTable(summaryTable, 0, criteria);
			}

			return result;
		}


		/// <summary>
		/// Removes in place each row whose colIndex value does not contain criteria.ItemCode as an
		/// ordinal substring. A null or empty ItemCode leaves the table untouched.
		/// </summary>
		public virtual void FilterTable(DataTable dt, int colIndex, ItemRequirementCriteria criteria)
		{
			if (string.IsNullOrEmpty(criteria.ItemCode)) return;
			for(var i = 0; i < dt.Rows.Count; i++)
			{
				if(!dt.Rows[i][colIndex].ToString().Contains(criteria.ItemCode))
				{
					dt.Rows.Remove(dt.Rows[i]);
					// Steps back after a removal so the row that shifted into position i is tested
					// as well; otherwise the row after each removed one would be skipped.
					i--;
				}
			}
		}

		/// <summary>
		/// Joins each bill detail line to its bill, component item and unit. MItemId is the bill's
		/// product and DItemId is the component.
		/// </summary>
		public virtual List<BomDetailViewModel> GetProductBomDetail(List<double> itemIdList, List<ItemSourceType> typeList)
		{
			return itemIdList.SplitContains(tempIdList =>
			{
				var pboms = Query<ProductBomDetail>().Join(Query<ProductBom>(), (x, y) => x.ProductBomId == y.Id)
				.Join(Query<Item>(), (x, y) => x.ItemId == y.Id).Join(Query<Unit>(), (x, y) => x.UnitId == y.Id).Where((p, q) => tempIdList.Contains(q.ProductId));
				// A null or empty typeList applies no filter on the component's ItemSourceType.
				if (typeList != null && typeList.Count > 0)
				{
					var types = typeList.Select(p => (int)p).ToList();
					pboms = pboms.Where((x, b, y) => types.Contains((int)y.ItemSourceType));
				}
				return pboms.Select((p1, p2, p3, p4) => new
				{
					MItemId = p2.ProductId,
					DItemId = p1.ItemId,
					ItemCode = p3.Code,
					ItemName = p3.Name,
					UnitQty = p1.UnitQty,
					UnitName = p4.Name,
					SourceType = p3.ItemSourceType,
					Type = p3.Type,
					SpecificationModel = p3.SpecificationModel
				}).ToList<BomDetailViewModel>().ToList();
			});
		}

		/// <summary>
		/// Widens the plan window by offset days on both sides. For example, begin day 10 and end
		/// day 17 with offset 5 load day 5 through day 22.
		/// </summary>
		private Simulation CreateSimulation(ItemRequirementCriteria criteria, int offset = 5)
		{
			var beginTime = criteria.PlanBeginDate.Value.AddDays(-1 * offset);
			var endTime = criteria.PlanEndDate.Value.AddDays(offset);
			var sim = new Simulation();
			sim.SimpleLoadSimulation(beginTime, endTime);
			return sim;
		}

		private List<ProductionTaskDetail> GetProductionTask(Simulation sim, ItemRequirementCriteria criteria)
		{
			// Keeps non-closed tasks that overlap the window: a task from day 8 to day 11 passes
			// for window 10–17. When PlanEndDate is a midnight value, a task starting later on
			// that end day fails.
			var prodTasks = sim.DicAllProdTask.Values.Where(p => p.Status != TaskPlanStatus.Closed && p.StartTime <= criteria.PlanEndDate.Value &&
				p.EndTime >= criteria.PlanBeginDate.Value);

			if(!string.IsNullOrEmpty(criteria.WorkShop))
			{
				var workShopIdList = Service.Resolve<EnterpriseController>().GetShopIdsByNameOrCode(criteria.WorkShop);
				var resIdList = sim.DicAllFacility.Values.Where(p => workShopIdList.Contains(p.WorkShopID)).Select(p => p.ID).ToList();
				prodTasks = prodTasks.Where(p => resIdList.Contains(p.ResourceID));
			}

			if (!string.IsNullOrEmpty(criteria.ProcessTechType))
			{
				var typeIdList = Service.Resolve<ProcessTechBaseController>().GetProcessTechTypeIdsByNameOrCode(criteria.ProcessTechType);
				prodTasks = prodTasks.Where(p => typeIdList.Contains(p.ProcessTechTypeId));
			}

			if(criteria.ExcludeRelease)
			{
				prodTasks = prodTasks.Where(p => p.Status == TaskPlanStatus.Ready);
			}

			// Filtering moves from tasks to their detail lines here. Every query above is deferred
			// and runs at the final ToList.
			var prodTaskDetails = prodTasks.SelectMany(p => p.Details);	

			if(!string.IsNullOrEmpty(criteria.ProductOrder))
			{
				prodTaskDetails = prodTaskDetails.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrder));
			}

			if(criteria.ExcludeProduction)
			{
				prodTaskDetails = prodTaskDetails.Where(p => p.FinishedAmount == 0);
			}

			return prodTaskDetails.ToList();
		}

		private DataTable CreateRequirementSummaryTable(ItemRequirementCriteria criteria)
		{
			var dt = new DataTable();
			dt.TableName = "需求汇总".L10N();
			ItemRequirementCriteria.SummaryColList.ForEach(p=> {
				dt.Columns.Add(p.L10N());
			});

			var beginDate = criteria.PlanBeginDate.Value.Date;
			var endDate = criteria.PlanEndDate.Value.Date;
			// Adds one decimal column per calendar day, both ends included, each headed MM-dd; for
			// example, day 10 to day 17 gives eight date columns.
			while(beginDate <= endDate)
			{
				dt.Columns.Add(beginDate.ToString("MM-dd"), typeof(decimal));

				beginDate = beginDate.AddDays(1);
			}

			return dt;
		}

		private DataTable CreateRequirementDetailTable(ItemRequirementCriteria criteria)
		{
			var dt = new DataTable();
			dt.TableName = "需求明细".L10N();
			ItemRequirementCriteria.DetailColList.ForEach(p=> {
				dt.Columns.Add(p.L10N());
			});

			var beginDate = criteria.PlanBeginDate.Value.Date;
			var endDate = criteria.PlanEndDate.Value.Date;
			while(beginDate <= endDate)
			{
				dt.Columns.Add(beginDate.ToString("MM-dd"), typeof(decimal));
				beginDate = beginDate.AddDays(1);
			}
			return dt;
		}

		/// <summary>
		/// Returns each item's opening stock stamped at beginTime, followed by incoming supply
		/// summed per item and day. Opening stock is the largest AvailableQty among the item's
		/// inventory records.
		/// </summary>
		public virtual List<ItemInventory> GetItemInventoryList(DateTime beginTime, DateTime endTime, List<double> itemIdList)
		{			
			var invs = Query<RealtimeInventory>().Where(p => itemIdList.Contains(p.ItemId))
			.GroupBy(p => new { p.ItemId }).Select(p => new { ItemId = p.ItemId, Qty = p.AvailableQty.MAX()})
			.ToList<ItemInventory>().ToList();
	
			invs.ForEach(p => p.StockDate = beginTime);

			var onways = Query<SupplyOnway>().Where(p => itemIdList.Contains(p.ItemId) && p.ExpectedDeliveryDate != null &&
				p.ExpectedDeliveryDate > beginTime && p.ExpectedDeliveryDate < endTime).Select(p => new
				{
					ItemId = p.ItemId,
					Qty = p.Quantity,
					StockDate = p.ExpectedDeliveryDate
				}).ToList<ItemInventory>().ToList();
			foreach(var item in onways)
			{
				// A delivery later than midnight counts from the next day: 14:30 on day 3 moves to
				// day 4, while 00:00 on day 3 stays.
				if (item.StockDate.Hour != 0 || item.StockDate.Minute != 0 || item.StockDate.Second != 0)
					item.StockDate = item.StockDate.Date.AddDays(1);
			}

			// Deliveries for the same item that land on the same day merge into one row with a
			// summed quantity.
			var result = onways.GroupBy(p => new { ItemId = p.ItemId, StockDate = p.StockDate }).
				Select(p => new ItemInventory { ItemId = p.Key.ItemId, StockDate = p.Key.StockDate, Qty = p.Sum(q => q.Qty) }).ToList();
			invs.AddRange(result);
			return invs;
		}
	}
}
