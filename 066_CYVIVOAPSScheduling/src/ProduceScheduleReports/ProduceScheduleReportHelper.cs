/*
 * Builds a production scheduling report as a DataTable from plan task detail records.
 * GetPSReportTable runs a fixed chain of steps: it checks the record count against a limit, adds
 * columns, loads the records and enriches them in place, then writes one row per record or per
 * merged plan task. All steps work on the shared Datas list. Several steps overwrite fields that
 * earlier steps read as numeric ids or integer codes, so the chain runs once per load and in this
 * order. The Query field is built during the count check and reused when the records are loaded.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.ViewModels;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.Scheduling.ProduceScheduleReports
{
	public class ProduceScheduleReportHelper
	{
		/// <summary>
		/// Records that each step mutates in place; replaced on load and again when records are
		/// merged per plan task.
		/// </summary>
		private List<ProduceScheduleDataInfo> Datas { get; set; } = new List<ProduceScheduleDataInfo>();

		/// <summary>
		/// Replaced at the start of each GetPSReportTable call, even when that call then returns
		/// null.
		/// </summary>
		private DataTable DataTable { get; set; }

		/// <summary>
		/// 按生产资源分组的数据
		/// </summary>
		private Dictionary<string, List<ProduceScheduleDataInfo>> ResourceNameGroupsDic { get; set; }

		/// <summary>
		/// Kept alongside ResourceNameGroupsDic under the same resource-name keys, so group totals
		/// computed from records can be written onto that group's rows.
		/// </summary>
		private Dictionary<string, List<DataRow>> ResourceNameRowsDic { get; set; }
		/// <summary>
		/// Set by ValidCountOfDatas and read by GetDatas, so the count check must run before
		/// loading.
		/// </summary>
		private Domain.IEntityQueryer<PlanTaskDetail> Query { get; set; }

		/// <summary>
		/// 获取生产排程报表表格
		/// </summary>
		public virtual DataTable GetPSReportTable(ProduceScheduleReportCriteria criteria, int top)
		{
			this.DataTable = new DataTable();
			// True means there are more rows than top, so the caller gets null instead of a table;
			// for example, top 500 with 501 distinct plan tasks in plan view gives null.
			if (ValidCountOfDatas(top, criteria))
			{
				return null;
			}

			// Columns take their names from ColList in its order, but CreateRows fills cells by
			// position 0 to 39. ColList must therefore list these 40 columns in the order they are
			// assigned and include the headers looked up by name later, or indexing a row throws.
			criteria.ColList.ForEach((p) =>
			{
				DataTable.Columns.Add(p.L10N());
			});

			// Each step relies on the previous one: the name lookups must read the raw ids before
			// anything else replaces them, and ProcessInfo must compute NotCompleteQty and
			// DelayDay before CreateRows merges or totals them.
			GetDatas(criteria);
			SetEnterpriseName();
			SetProductInfo();
			SetFrontBehindProcessInfo();
			ProcessInfo();
			CreateRows(criteria.DisplayDimension);
			return this.DataTable;
		}

		private bool ValidCountOfDatas(int top, ProduceScheduleReportCriteria criteria)
		{
			// The query is built here and stored for GetDatas. Plan view counts distinct plan tasks,
			// while plan-and-order view counts detail rows, as each gives one table row.
			Query = AppRuntime.Service.Resolve<ProduceScheduleReportController>().UpdateQuerySentences(criteria);
			if (criteria.DisplayDimension == DisplayDimension.InPlanWay)
			{
				return Query.Select(p => p.PlanTaskId).Distinct().Count() > top;
			}
			else if (criteria.DisplayDimension == DisplayDimension.InPlanAndProcOrderWay)
			{
				return Query.Count() > top;
			}
			// Dimensions other than these two never hit the limit.
			return false;
		}

		private void GetDatas(ProduceScheduleReportCriteria criteria)
		{
			if (criteria.DisplayDimension == DisplayDimension.InPlanWay)
			{

				// In plan view the query is rebuilt from the criteria instead of reusing the one
				// built for counting.
				Query = AppRuntime.Service.Resolve<ProduceScheduleReportController>().UpdateQuerySentences(criteria);
			}
			// In the other dimension, the query built during the count check is reused unchanged.
			this.Datas = AppRuntime.Service.Resolve<ProduceScheduleReportController>().GetDatas(Query);
		}

		/// <summary>
		/// 设置企业名称
		/// </summary>
		private void SetEnterpriseName()
		{
			// FactoryName and WorkshopName arrive holding enterprise ids as numeric text;
			// double.Parse throws on non-empty text that is not a number. Ids from both fields
			// share one lookup, and Distinct is applied per field only, so an id used in both
			// fields is requested twice.
			List<double> enterpriseIds = Datas.Where(p => p.FactoryName.IsNotEmpty()).Select(p => double.Parse(p.FactoryName)).Distinct().ToList();
			enterpriseIds.AddRange(Datas.Where(p => p.WorkshopName.IsNotEmpty()).Select(p => double.Parse(p.WorkshopName)).Distinct().ToList());
			if (enterpriseIds.Count > 0)
			{
				var attrDic = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterpriseIdAndNameDic(enterpriseIds);
				foreach (var item in Datas)
				{
					if (item.WorkshopName.IsNotEmpty())
					{
						string enterPriseName = string.Empty;
						// If the id is missing from the dictionary, TryGetValue leaves
						// enterPriseName as null, so the field becomes null rather than keeping
						// the id.
						attrDic.TryGetValue(double.Parse(item.WorkshopName), out enterPriseName);
						item.WorkshopName = enterPriseName;
					}
					if (item.FactoryName.IsNotEmpty())
					{
						string enterPriseName = string.Empty;
						attrDic.TryGetValue(double.Parse(item.FactoryName), out enterPriseName);
						item.FactoryName = enterPriseName;
					}
				}
			}
		}

		/// <summary>
		/// 设置产品信息和物料编码/名称
		/// </summary>
		private void SetProductInfo()
		{
			Dictionary<double, Tuple<string, string, string>> productDic = new Dictionary<double, Tuple<string, string, string>>();
			Dictionary<double, Tuple<string, string>> itemDic = new Dictionary<double, Tuple<string, string>>();
			// TopOrderId keys the product code, name and extended property lookup. ItemCode holds
			// an item id as text that is swapped for the item's code, and ItemName is set at the
			// same time.
			List<double> productOrderIds = Datas.Where(p => p.TopOrderId.HasValue).Select(p => p.TopOrderId.Value).Distinct().ToList();
			List<double> itemIds = Datas.Where(p => p.ItemCode.IsNotEmpty()).Select(p => double.Parse(p.ItemCode)).Distinct().ToList();
			if (productOrderIds.Count > 0)
			{
				productDic = AppRuntime.Service.Resolve<ProductOrderController>().GetOrderIdProductInfoDic(productOrderIds);
			}
			if (itemIds.Count > 0)
			{
				itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemCodeAndNameById(itemIds);
			}
			// Skips the pass when neither lookup was made. Unmatched records keep their raw
			// ItemCode text and leave the product fields untouched.
			if (productOrderIds.Count > 0 || itemIds.Count > 0)
			{
				foreach (var item in Datas)
				{
					if (item.ItemCode.IsNotEmpty())
					{
						Tuple<string, string> itemTuple;
						if (itemDic.TryGetValue(double.Parse(item.ItemCode), out itemTuple))
						{
							item.ItemCode = itemTuple.Item1;
							item.ItemName = itemTuple.Item2;
						}
					}
					if (item.TopOrderId.HasValue)
					{
						Tuple<string, string, string> productTuple;
						if (productDic.TryGetValue(item.TopOrderId.Value, out productTuple))
						{
							item.ProductCode = productTuple.Item1;
							item.ProductName = productTuple.Item2;
							item.ProductExtPropName = productTuple.Item3;
						}
					}
				}
			}
		}

		/// <summary>
		/// 设置前后工序信息
		/// </summary>
		private void SetFrontBehindProcessInfo()
		{
			Dictionary<double, Tuple<DateTime, DateTime>> frontProcessDic = new Dictionary<double, Tuple<DateTime, DateTime>>();
			Dictionary<double, Tuple<DateTime, DateTime>> behindProcessDic = new Dictionary<double, Tuple<DateTime, DateTime>>();
			// Front process dates are keyed by each record's ProcessTechOrderId, and behind
			// process dates by its NextSchedulingOrderId. Records without a match keep the dates
			// they were loaded with.
			List<double> ptIds = Datas.Select(p => p.ProcessTechOrderId).Distinct().ToList();
			if (ptIds.Count > 0)
			{
				frontProcessDic = AppRuntime.Service.Resolve<PlanTaskController>().GetNextPTOrderIdAndPlanBeginEndTimeDic(ptIds);
			}

			List<double> behindPTIds = Datas.Where(p => p.NextSchedulingOrderId.HasValue).Select(p => p.NextSchedulingOrderId.Value).Distinct().ToList();
			if (behindPTIds.Count > 0)
			{
				behindProcessDic = AppRuntime.Service.Resolve<PlanTaskController>().GetPTOrderIdAndPlanBeginEndTimeDic(behindPTIds);
			}

			// Nothing was found in either lookup, so no record would change.
			if (frontProcessDic.Count == 0 && behindProcessDic.Count == 0)
			{
				return;
			}

			foreach (var itemData in Datas)
			{
				Tuple<DateTime, DateTime> frontProcessTuple;
				if (frontProcessDic.TryGetValue(itemData.ProcessTechOrderId, out frontProcessTuple))
				{
					itemData.FrontProcessBeginDate = frontProcessTuple.Item1;
					itemData.FrontProcessEndDate = frontProcessTuple.Item2;
				}
				Tuple<DateTime, DateTime> behindProcessTuple;
				if (itemData.NextSchedulingOrderId.HasValue && behindProcessDic.TryGetValue(itemData.NextSchedulingOrderId.Value, out behindProcessTuple))
				{
					itemData.BehindProcessBeginDate = behindProcessTuple.Item1;
					itemData.BehindProcessEndDate = behindProcessTuple.Item2;
				}
			}
		}


		private void ProcessInfo()
		{
			foreach (var item in Datas)
			{
				// Compares calendar dates only. A plan ending on the 10th at 23:00 with a promise
				// on the 8th gives 2, and finishing early gives a negative value.
				item.DelayDay = (item.PlanEndDate.Date - item.PromiseDelivery.Date).Days;
				// PlanState arrives as integer text and is replaced by its display label, so a
				// second pass over the same records would fail to parse it.
				item.PlanState = ((TaskPlanStatus)int.Parse(item.PlanState)).ToLabel();
				var tmpNotCompleteQty = item.PlanQty - item.CompleteQty;
				// Completing more than planned counts as 0 unfinished rather than a negative
				// amount.
				item.NotCompleteQty = (tmpNotCompleteQty >= 0 ? tmpNotCompleteQty : 0);
				// Converts the plan span to hours rounded to 2 places, so 90 minutes gives 1.50.
				item.ProduceCycle = decimal.Round((decimal)(item.PlanEndDate - item.PlanBeginDate).TotalMinutes / 60, 2);
			}
		}

		/// <summary>
		/// Removes duplicates, then joins the values with ";" and no trailing separator. An empty
		/// list gives an empty string and a single value is returned as is; for example, A, B, A
		/// becomes "A;B".
		/// </summary>
		private string SplitDifferentBySemicolons<T>(List<T> toSplits)
		{
			toSplits = toSplits.Distinct().ToList();
			if (toSplits.Count == 0)
			{
				return string.Empty;
			}
			else if (toSplits.Count == 1)
			{
				return toSplits[0].ToString();
			}
			StringBuilder builder = new StringBuilder();
			foreach (var item in toSplits)
			{
				builder.Append(item.ToString()).Append(";");
			}
			// Drops the separator appended after the last value.
			builder.Remove(builder.Length - 1, 1);
			return builder.ToString();
		}

		/// <summary>
		/// 按排程ID合并数据，订单编码/名称，物料编码/名称，客户和关键工序各种去重
		/// 日期类最早或者最新，生产数各种加和
		/// </summary>
		private void CombineDatasBySamePlanTaskId()
		{
			// GroupBy keeps the order in which each PlanTaskId first appears. The first record of
			// each group is modified in place and kept, and the others are dropped. Fields not
			// merged below, such as WipResourceName, PlanBeginDate and PlanEndDate, keep the first
			// record's values.
			var samePlanTaskIdGroupsDatas = Datas.GroupBy(p => p.PlanTaskId).Select(p => p.ToList());
			List<ProduceScheduleDataInfo> combinedDatas = new List<ProduceScheduleDataInfo>();
			foreach (var itemList in samePlanTaskIdGroupsDatas)
			{
				var tmpData = itemList[0];
				//拼接备货单编号
				tmpData.SaleOrderNo = SplitDifferentBySemicolons(itemList.Where(p => p.SaleOrderNo.IsNotEmpty()).Select(p => p.SaleOrderNo).ToList());
				//拼接订单编号
				tmpData.ProductOrderNo = SplitDifferentBySemicolons(itemList.Where(p => p.ProductOrderNo.IsNotEmpty()).Select(p => p.ProductOrderNo).ToList());
				//拼接工艺工序编号
				tmpData.ProcessTechOrderNo = SplitDifferentBySemicolons(itemList.Where(p => p.ProcessTechOrderNo.IsNotEmpty()).Select(p => p.ProcessTechOrderNo).ToList());
				//拼接产品编号
				tmpData.ProductCode = SplitDifferentBySemicolons(itemList.Where(p => p.ProductCode.IsNotEmpty()).Select(p => p.ProductCode).ToList());
				//拼接产品名称
				tmpData.ProductName = SplitDifferentBySemicolons(itemList.Where(p => p.ProductName.IsNotEmpty()).Select(p => p.ProductName).ToList());
				//拼接物料编码
				tmpData.ItemCode = SplitDifferentBySemicolons(itemList.Where(p => p.ItemCode.IsNotEmpty()).Select(p => p.ItemCode).ToList());
				//拼接物料名称
				tmpData.ItemName = SplitDifferentBySemicolons(itemList.Where(p => p.ItemName.IsNotEmpty()).Select(p => p.ItemName).ToList());
				//拼接客户编码
				tmpData.CustomerCode = SplitDifferentBySemicolons(itemList.Where(p => p.CustomerCode.IsNotEmpty()).Select(p => p.CustomerCode).ToList());
				//拼接客户名称
				tmpData.CustomerName = SplitDifferentBySemicolons(itemList.Where(p => p.CustomerName.IsNotEmpty()).Select(p => p.CustomerName).ToList());
				//拼接关键工序
				tmpData.CriticalEventFlowName = SplitDifferentBySemicolons(itemList.Where(p => p.CriticalEventFlowName.IsNotEmpty()).Select(p => p.CriticalEventFlowName).ToList());
				//拼接工艺工序标准工时
				tmpData.ProcessTechOrderSam = SplitDifferentBySemicolons(itemList.Select(p => p.ProcessTechOrderSam).ToList());
				//最大延期天数
				tmpData.DelayDay = itemList.Max(p => p.DelayDay);
				//订单数
				tmpData.OrderQty = itemList.Sum(p => p.OrderQty);
				//计划数量
				tmpData.PlanQty = itemList.Sum(p => p.PlanQty);
				//已完成数
				tmpData.CompleteQty = itemList.Sum(p => p.CompleteQty);
				//未完成数
				tmpData.NotCompleteQty = itemList.Sum(p => p.NotCompleteQty);
				//关键工序完成时间
				tmpData.BeforeEventCompleteDate = itemList.Max(p => p.BeforeEventCompleteDate);
				//最晚开始物料需求时间
				tmpData.ProcessTechOrderRawMDate = itemList.Max(p => p.ProcessTechOrderRawMDate);
				//最早原材料补足时间
				tmpData.PlanRawMDate = itemList.Max(p => p.PlanRawMDate);
				//生产周期（小时）
				tmpData.ProduceCycle = itemList.Sum(p => p.ProduceCycle);
				//运输用时（分钟）
				tmpData.TransportTime = itemList.Sum(p => p.TransportTime);
				//前工序开始日期
				tmpData.FrontProcessBeginDate = itemList.Min(p => p.FrontProcessBeginDate);
				//前工序完成日期
				tmpData.FrontProcessEndDate = itemList.Max(p => p.FrontProcessEndDate);
				//后工序开始日期
				tmpData.BehindProcessBeginDate = itemList.Min(p => p.BehindProcessBeginDate);
				//后工序完成日期
				tmpData.BehindProcessEndDate = itemList.Max(p => p.BehindProcessEndDate);
				combinedDatas.Add(tmpData);
			}
			// From here on, plan view works with one record per plan task.
			this.Datas = combinedDatas;
		}

		private void CreateRows(DisplayDimension displayDimension)
		{
			if (displayDimension == DisplayDimension.InPlanWay)
			{
				// Merging happens only in plan view, which is why the count check counts distinct
				// plan tasks there.
				CombineDatasBySamePlanTaskId();
			}
			// Rebuilt on every call, so groups from an earlier report never carry over.
			this.ResourceNameGroupsDic = new Dictionary<string, List<ProduceScheduleDataInfo>>();
			this.ResourceNameRowsDic = new Dictionary<string, List<DataRow>>();
			foreach (var data in Datas)
			{
				DataRow row = DataTable.NewRow();
				// Position counter; each assignment below fills the next column, so the order here
				// defines the column layout.
				int j = 0;

				row[j++] = data.WipResourceName;                //生产资源
				row[j++] = data.FactoryName;                    //工厂
				row[j++] = data.WorkshopName;                   //产线
				row[j++] = data.SaleOrderNo;                    //备货单号
				row[j++] = data.ProductOrderNo;                 //生产订单号
				row[j++] = data.ProcessTechOrderNo;             //工艺工序编号
				row[j++] = data.PlanNo;                         //排产计划号
				row[j++] = data.ProcessTech;                    //工艺工序
				row[j++] = data.ProcessTechType;                //工艺工序类型
				row[j++] = data.ProductCode;                    //产品编号
				row[j++] = data.ProductName;                    //产品名称
				row[j++] = data.ProductExtPropName;             //产品扩展属性
				row[j++] = data.ItemCode;                       //物料编码
				row[j++] = data.ItemName;                       //零件名
				row[j++] = data.ItemExtPropName;                //物料扩展属性
				row[j++] = data.CustomerCode;                   //客户编码
				row[j++] = data.CustomerName;                   //客户名称
				row[j++] = data.ProcessTechRoute;               //工艺路径
				row[j++] = data.CriticalEventFlowName;          //关键工序
				row[j++] = data.ProcessTechOrderSam;            //工艺工序标准工时
				// Requirement and promise dates become short date strings, while the other date
				// cells keep their full DateTime values.
				row[j++] = data.RequireDelivery.ToShortDateString();        //需求日期
				row[j++] = data.PromiseDelivery.ToShortDateString();        //承诺日期
				row[j++] = data.PlanBeginDate;                  //排产开始日期
				row[j++] = data.PlanEndDate;                    //排产结束日期
				row[j++] = data.FrontProcessBeginDate;          //前工序开始日期
				row[j++] = data.FrontProcessEndDate;            //前工序完成日期
				row[j++] = data.BehindProcessBeginDate;         //后工序开始日期
				row[j++] = data.BehindProcessEndDate;           //后工序完成日期
				row[j++] = data.DelayDay;                       //最大延期天数
				row[j++] = data.PlanState;                      //排程状态
				row[j++] = data.OrderQty;                       //订单数
				row[j++] = data.PlanQty;                        //计划数量
				row[j++] = data.CompleteQty;                    //已完成数
				row[j++] = data.NotCompleteQty;                 //未完成数
				row[j++] = data.BeforeEventCompleteDate;        //关键工序完成时间
				row[j++] = data.ProcessTechOrderRawMDate;       //最晚开始物料需求时间
				row[j++] = data.PlanRawMDate;                   //最早原材料补足时间
				row[j++] = data.ProduceCycle;                   //生产周期（小时）
				row[j++] = data.TransferTime;                   //转移用时（分钟）
				row[j++] = data.TransportTime;                  //运输用时（分钟）

				List<ProduceScheduleDataInfo> groupData;
				// Rows and records are grouped by WipResourceName; in plan view this is the first
				// merged record's resource name.
				if (!ResourceNameGroupsDic.TryGetValue(data.WipResourceName, out groupData))
				{
					groupData = new List<ProduceScheduleDataInfo>();
					ResourceNameGroupsDic[data.WipResourceName] = groupData;
				}
				groupData.Add(data);

				List<DataRow> rowList;
				if (!ResourceNameRowsDic.TryGetValue(data.WipResourceName, out rowList))
				{
					rowList = new List<DataRow>();
					ResourceNameRowsDic[data.WipResourceName] = rowList;
				}
				rowList.Add(row);

				this.DataTable.Rows.Add(row);

			}

			// Totals are summed from the records of each resource, then written onto every row of
			// that resource.
			foreach (var groups in ResourceNameGroupsDic.Values)
			{
				decimal planQty = 0;
				decimal doneQty = 0;
				decimal notDoneQty = 0;
				planQty = groups.Sum(p => p.PlanQty);
				doneQty = groups.Sum(p => p.CompleteQty);
				notDoneQty = groups.Sum(p => p.NotCompleteQty);
				ResourceNameRowsDic[groups.First().WipResourceName].ForEach(e =>
				{
					// Each row's unfinished cell is recomputed from its own plan and completed
					// cells, clamped at 0. For merged records with plan 10 and done 12 (0 left)
					// and plan 10 and done 5 (5 left), the summed value of 5 becomes 20 - 17 = 3.
					// The group total, by contrast, still uses the summed record values.
					var tmpNotDone = decimal.Parse(e[e.Table.Columns.IndexOf("计划数量".L10N())].ToString()) -
									 decimal.Parse(e[e.Table.Columns.IndexOf("已完成数".L10N())].ToString());
					e[e.Table.Columns.IndexOf("未完成数".L10N())] = (tmpNotDone >= 0 ? tmpNotDone : 0);
					// Every row of a resource gets the same group label, combining the resource
					// name with the group's plan, completed and unfinished totals.
					e[e.Table.Columns.IndexOf("分组".L10N())] = "生产资源:{0} 累计:计划数量：{1},已完成数:{2},未完成数:{3}"
								  .L10nFormat(e[e.Table.Columns.IndexOf("生产资源".L10N())], planQty, doneQty, notDoneQty);
				});
			}
		}
	}
}
