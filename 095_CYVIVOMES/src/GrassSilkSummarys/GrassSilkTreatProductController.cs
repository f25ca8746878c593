/*
 * Builds and maintains per-work-order treatment records (GrassSilkTreatProduct with detail lines)
 * from pending GrassSilkSummary rows, virtual-warehouse receipts and shipments, feed shipments,
 * return receipts, production feed records and lot on-hand stock. CreateGrassSilkTreatProduct
 * generates the records. SaveGrassSilkTreatProduct refreshes inventory from a stored procedure,
 * recomputes the derived quantities, saves, then fills DeliveredQty from a second stored procedure
 * and copies remarks onto ProductionNote. AuditGrassSilkTreatProduct switches ProductIdentify and
 * the summaries' IsChange flag together, and UpdateGrassSilkTreatProduct keeps FeedingWeight equal
 * to the work order's PlanQty. Virtual stock is worked out the same way in three methods: virtual
 * receipts minus shipments under one named transaction, keyed by work order number. AuditItemLog
 * is separate: it counts audit-log saves per module for one day into AuditItemModelLog.
 */
using System;
using System.Collections.Generic; 
using System.Collections;
using System.Data;
using System.Linq;
using System.Linq.Expressions; 
using System.Text;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation; 
using CYVIVO.Data;
using CYVIVO.Diagnostics;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;

using CYVIVO.Services; 
using CYVIVO.CSM; 
using CYVIVO.Tech; 
using CYVIVO.Items; 
using CYVIVO.Resources; 
using CYVIVO.Defects; 
using CYVIVO.DataAuth; 
using CYVIVO.SO; 
using CYVIVO.EventMessages; 
using IronPython; 
using CYVIVO.Rbac; 
using CYVIVO.Equipments; 
using CYVIVO.Fixtures; 
using CYVIVO.EMS; 
using CYVIVO.WMS; 
using CYVIVO.Inventory; 
using CYVIVO.LES; 
using CYVIVO.ZENNOTIA.BaseData; 
using CYVIVO.WMS.INV; 
using CYVIVO.ESop; 
using CYVIVO.WMS.Receipt; 
using CYVIVO.Warehouses; 
using CYVIVO.Core.Lib; 
using CYVIVO.WMS.Shipment; 
using CSRedis; 
using CYVIVO.PO; 
using CYVIVO.WMS.Common; 
using CYVIVO.LogData; 
using System.Web; 

using Microsoft.Scripting.Hosting; 
using Microsoft.Scripting.Hosting.Providers; 
using IronPython.Hosting; 
using IronPython.Runtime; 
using IronPython.Runtime.Types; 
using CYVIVO.MES.WorkOrders; 
using CYVIVO.MES.ProductionNotes; 
using CYVIVO.Inventory.Onhands; 
using CYVIVO.MES.ProductFeedRecords; 
using CYVIVO.Inventory.Transactions; 
using CYVIVO.MES.SilkWorkOrders; 
using CYVIVO.MES.GrassSilkSummarys.Datas; 


using ValidationException = CYVIVO.Domain.Validation.ValidationException;
using OrderType = CYVIVO.Core.Enums.OrderType;
using TransactionState = CYVIVO.Domain.State;
namespace CYVIVO.MES.GrassSilkSummarys
{ 
	/// <summary>
	/// 草丝加工统计
	/// </summary> 
	public class GrassSilkTreatProductController : DomainController
	{
		/// <summary>
		/// 按查询条件分页查询草丝处理产量；是否完工按工单状态
		/// </summary>
		/// <param name="criteria">查询条件</param>
		public virtual EntityList<GrassSilkTreatProduct> GetGrassSilkTreatProducts(GrassSilkTreatProductCriteria criteria)
		{
			var query = Query<GrassSilkTreatProduct>();
			if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No));
			if (criteria.WorkOrderNo.IsNotEmpty()) query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
			if (criteria.ProductId.HasValue) query.Where(p => p.ProductId == criteria.ProductId.Value);
			if (criteria.MachineId.HasValue) query.Where(p => p.MachineId == criteria.MachineId.Value);
			if (criteria.ResourceId.HasValue) query.Where(p => p.WorkOrder.ResourceId == criteria.ResourceId.Value);
			// IsFinish is tri-state: true keeps only finished work orders, false keeps every other
			// state, and null applies no state filter.
			if (criteria.IsFinish == true) query.Where(p => p.WorkOrder.State == CYVIVO.Core.WorkOrders.WorkOrderState.Finish);
			if (criteria.IsFinish == false) query.Where(p => p.WorkOrder.State != CYVIVO.Core.WorkOrders.WorkOrderState.Finish);
			if (criteria.CreateDate != null)
			{
				// Both date bounds are inclusive, and either one may be given alone.
				if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
				if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
			}
			query.OrderBy(criteria.OrderInfoList);
			// The page comes from criteria.PagingInfo, after the requested ordering, with view
			// properties eager-loaded.
			return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 循环工单获取数量
		/// </summary>
		/// <returns></returns>
		public virtual GrassSilkTreatProduct GetGrassSilkTreatProductsByWorkOrderNo(string workOrderNo)
		{
			// Matches the work order number exactly, unlike the Contains match in the list query,
			// and returns the first hit or null.
			var result = Query<GrassSilkTreatProduct>().Where(p=>p.WorkOrder.No == workOrderNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			return result;
		}
		/// <summary>
		/// 获取待产量
		/// </summary>
		/// <returns></returns>
		private decimal GetUnproducedQty(GrassSilkTreatProduct item)
		{
			// Any exception inside the block makes the method return 0, so callers cannot tell a
			// failure from a true zero.
			decimal wireQty = 0;
			try
			{
  				var current = item;
				if (current != null)
				{
					// The work order is reloaded by id, and a missing work order yields 0.
					var workOrder = Query<WorkOrder>().Where(o => o.Id == item.WorkOrderId).FirstOrDefault();
					if (workOrder == null)
					{
						return 0;
					}
					
					// This is the fallback result, remaining plan clamped at zero: for example
					// plan 100 and finish 120 gives 0.
					wireQty = workOrder.PlanQty - workOrder.FinishQty;
					if (wireQty<0)
					{
						wireQty = 0;
					}
					// Sums ActualQty of virtual-warehouse STORAGEA receipt details for this work
					// order number, in a dictionary keyed by OrderNo.
					var asnDic = Query<VirtualWhAsnDetail>().LeftJoin<VirtualWhAsn>((x, y) => x.AsnId == y.Id).Where<VirtualWhAsn>((x,y)=>x.OrderNo== item.WorkOrder.No && y.OrderType == OrderType.STORAGEA && y.Warehouse.LibraryType==CYVIVO.Warehouses.LibraryType.VIRTUAL).ToList().GroupBy(x => x.OrderNo).ToDictionary(p=>p.Key,p=>p.Sum(y=> y.ActualQty));
					var controller = AppRuntime.Service.Resolve<SilkWorkOrderController>();
					// The shipment filter uses the transaction from
					// SilkWorkOrderController.GetTransaction, not a lookup by name as in the other
					// methods.
					var transaction = controller.GetTransaction();
					var shippingDic = Query<VirtualWhOutSoDetail>().LeftJoin<VirtualWhOutSo>((x, y) => x.ShippingOrderId == y.Id).Where<VirtualWhOutSo>((x,y)=>x.OrderNo== item.WorkOrder.No && y.OrderType == OrderType.SHIPPING && y.TransactionId==transaction.Id).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ShippingQty));

					var retQty = asnDic.ContainsKey(item.WorkOrder.No) ? asnDic[item.WorkOrder.No].Value : 0;
					var consumeQty = shippingDic.ContainsKey(item.WorkOrder.No) ? shippingDic[item.WorkOrder.No] : 0;
					// Virtual stock is receipts minus shipments, and a work order missing from
					// either dictionary counts as 0.
					var stockQty = retQty - consumeQty;
					decimal moisture = 0;
					decimal realMoisture = 0;
					// Moisture is stored as text such as "12.5%"; stripping the percent sign and
					// dividing by 100 gives 0.125, and text that does not parse leaves moisture at
					// 0.
					string moistureValue = item.Moisture.IsNotEmpty()? item.Moisture.Replace("%", ""):"";
					if (decimal.TryParse(moistureValue, out realMoisture))
					{
						moisture = (realMoisture / 100M);
					}

					
					decimal totalQty = 0;
					var outWeight =item.OutputWeight;
					decimal outQty = item.OutputQty;
					var planQty = workOrder.PlanQty;
					var diffQty=item.DifferenceQty;
					foreach (var v in item.GrassSilkTreatProductDtlList)
					{
						// Each detail line adds (OutputQty + OnQty) * Proportion, the same sum
						// that SaveGrassSilkTreatProduct stores as WireDrawing.
						totalQty += (v.OutputQty + v.OnQty) * v.Proportion;
					}
					// Example: plan 1000, totalQty 100, moisture 0.1, stock 50, outWeight 30,
					// outQty 200, diff 5 gives 900*1.1 - 20 - 200 + 5 = 775, and the result is
					// floored.
					decimal realQty = Math.Floor((planQty - totalQty) * (1 + moisture) - (stockQty - outWeight)-outQty+ diffQty);
					// A positive CorrectQty overrides the formula: CorrectQty - stockQty + InvQty.
					if (item.CorrectQty > 0)
					{
						wireQty = (item.CorrectQty - stockQty + item.InvQty);	
					}
					else
					{
						// With no usable moisture the formula is skipped and the clamped plan
						// remainder is returned.
						if (moisture <= 0)
						{
							return wireQty;
						}
						wireQty = realQty;	
					}
					
					
				}
			}
			catch
			{ 
				return 0;
			}

			return wireQty;
		}
		/// <summary>
		/// 生成料旋加工统计数据（调度任务）：全部待汇总工单，生成未审核的记录，不改汇总的已生成标记
		/// </summary>
		public virtual string CreateGrassSilkTreatProduct()
		{
			// productIdentify takes the enum's default, a null id list means all pending
			// summaries, and source 1 leaves IsChange untouched.
			return CreateGrassSilkTreatProduct(default, null, 1);
		}

		/// <summary>
		/// 生成料旋加工统计数据（小订单，调度任务）：只给还没有当日及之后记录的待汇总工单补生成，已生成的未审核记录保留
		/// </summary>
		public virtual string CreateExtraGrassSilkTreatProduct()
		{
			// clearUnaudited false keeps existing unaudited records, so only work orders with no
			// record dated from today onward get a new one.
			return CreateGrassSilkTreatProduct(default, null, 1, false);
		}

		/// <summary>
		/// 生成料旋加工统计数据
		/// </summary> 
		public virtual string CreateGrassSilkTreatProduct(CYVIVO.YesNo productIdentify, List<double> gssIds,int source, bool clearUnaudited = true)
		{
			var sb = new StringBuilder();
			// Both the date cutoff and BillDate use the database clock's date. Unaudited records
			// (ProductIdentify 0) are deleted before today's records are loaded, so a deleted
			// record does not block regeneration of its work order.
			var billDate = RepositoryFactory.Find<GrassSilkTreatProduct>().GetDbTime();
			//删除未审核的数据
			if (clearUnaudited) DB.Delete<GrassSilkTreatProduct>().Where(p => p.ProductIdentify == 0).Execute();
			//查询加工统计，并且是日期为当天及之后的
			var oldGssTrea = Query<GrassSilkTreatProduct>().Where(p => p.BillDate >= billDate.Date).ToList(new EagerLoadOptions().LoadWithViewProperty());
			// Pending summaries are those with a work order and IsChange false.
			var gssOldId = Query<GrassSilkSummary>()
				.RightJoin<WorkOrder>((x, y) => x.WorkOrderId == y.Id)
			 .Where(p => p.WorkOrderId > 0 && p.IsChange == false).ToList(new EagerLoadOptions().LoadWithViewProperty());
			// A non-empty id list narrows the pending set, while null or an empty list keeps all
			// of it.
			if(gssIds!=null && gssIds.Any())
			{
				gssOldId = gssOldId.Where(p => gssIds.Contains(p.Id)).AsEntityList();
			}
			
			// Work order numbers and ids come from the headers and from their detail lines, so
			// each batch query below covers every work order a record can reference.
			var orderNos = gssOldId.Select(p => p.WorkOrder.No).ToList();
			orderNos.AddRange(gssOldId.SelectMany(p => p.GrassSilkSummaryDtlList).Select(t => t.WorkOrder.No).ToList());
			var orderIds = gssOldId.Select(p => p?.WorkOrderId).ToList();
			orderIds.AddRange(gssOldId.SelectMany(p => p.GrassSilkSummaryDtlList).Select(t => t?.WorkOrderId).ToList());
			var productIds = gssOldId.Select(p => p.ProductId).ToList();
			//查询虚仓返检的入库单表头取跟单号分组获取有回退量的数据
			var asnDic =  Query<VirtualWhAsnDetail>().LeftJoin<VirtualWhAsn>((x, y) => x.AsnId == y.Id).Where<VirtualWhAsn>((x,y)=> orderNos.Contains(x.OrderNo) && y.OrderType == OrderType.STORAGEA && y.Warehouse.LibraryType==CYVIVO.Warehouses.LibraryType.VIRTUAL).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ActualQty));

			//查询虚仓返检的出库单表头取跟单号分组获取出库量的数据
			var transaction = Query<Transaction>().Where(p => p.State == TransactionState.Enable && p.Name == "虚仓返检").FirstOrDefault();
			// Without this enabled transaction the method throws a ValidationException; this check
			// runs after the delete above.
			if (null == transaction) throw new ValidationException("单据小类[虚仓返检]不存在".L10N());
			var shippingDic = Query<VirtualWhOutSoDetail>().LeftJoin<VirtualWhOutSo>((x, y) => x.ShippingOrderId == y.Id).Where<VirtualWhOutSo>((x,y)=> orderNos.Contains(x.OrderNo) && y.OrderType == OrderType.SHIPPING && y.TransactionId == transaction.Id).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ShippingQty));

			var productLots = gssOldId.Select(p => p.WorkOrder.LotCode).ToList();
			 

			// Only positive on-hand rows are loaded. Lot and product are filtered separately here
			// and paired per summary inside the loop.
			var onhandList = Query<LotLpnOnhand>().Where(
			 (CYVIVO.Inventory.Onhands.LotLpnOnhand p) => productLots.Contains(p.LotCode) && productIds.Contains(p.ItemId) && p.Qty > 0m).ToList();

			// Feed shipments and return receipts both leave out items whose MrpPerson equals the
			// literal code in the filter.
			var workFeeds = Query<WorkFeedSODetail>().LeftJoin<WorkFeedSO>((x, y) => x.ShippingOrderId == y.Id).Where<WorkFeedSO>((x,y)=>y.OrderType == OrderType.SHIPPING && orderIds.Contains(y.WorkOrderId) && x.Item.MrpPerson!="B03").ToList();

			var returnDts = Query<RetAsnDetail>().LeftJoin<RetAsn>((x, y) => x.AsnId == y.Id).Where<RetAsn>((x,y)=>y.OrderType == OrderType.RETASN && orderIds.Contains(y.WorkOrderId) && x.Item.MrpPerson!="B03").ToList();

			var productFeeds = Query<ProductFeedRecord>().Where(p => orderIds.Contains(p.WorkOrderId)).ToList(); 

			foreach (var item in gssOldId)
			{
				//获取库存量
				decimal stockQty = 0;
				// A record exists for this work order if it is dated today or later, or was
				// created earlier in this loop because of the Add below, so duplicate summaries
				// give one record.
				if (!oldGssTrea.Any(p => p.WorkOrderId == item.WorkOrderId))
				{
					var retQty = asnDic.ContainsKey(item.WorkOrder.No) ? asnDic[item.WorkOrder.No].Value : 0;
					var consumeQty = shippingDic.ContainsKey(item.WorkOrder.No) ? shippingDic[item.WorkOrder.No] : 0;
					stockQty = retQty - consumeQty;

					//创建总表
					GrassSilkTreatProduct silkTrea = new GrassSilkTreatProduct();
					silkTrea.GenerateId();
					// The number comes from the configured number rule and throws if no rule is
					// maintained.
					silkTrea.No = GetGrassSilkSummaryNo();
					silkTrea.WorkOrderId = item.WorkOrderId;
					silkTrea.ProductId = item.ProductId;
					silkTrea.MachineId = item.MachineId;
					silkTrea.BillDate = billDate.Date;
					// FeedingWeight copies PlanQty at creation, and UpdateGrassSilkTreatProduct
					// resynchronises it later.
					silkTrea.FeedingWeight = item.WorkOrder.PlanQty;
					silkTrea.ProductionDate = item.ProductionDate;
					silkTrea.ProductIdentify = productIdentify;
					silkTrea.ProductionNoteId = item.ProductionNoteId;
					//库存数量
					var stockQtyLot = onhandList.Where(p =>p.ItemId == item.ProductId && p.LotCode == item.WorkOrder.LotCode).Sum(p => p.Qty);
					//虚仓库存量
					silkTrea.OutputWeight = stockQty;
					//库存数量
					silkTrea.InvQty = stockQtyLot ;
					// Summary detail lines are grouped by process, work order, product and
					// section, and each group's OutputQty is the FinishQty of its first line's
					// work order.
					var dts =  (from p in item.GrassSilkSummaryDtlList
								group p by new { p.ProcessId, p.WorkOrderId, p.ProductId, p.SectionItemId, p.SectionCode, p.SectionName } into p
								select new
								{
									p.Key.ProcessId,
									p.Key.WorkOrderId,
									p.Key.ProductId,
									p.Key.SectionName,
									p.Key.SectionCode,
									p.Key.SectionItemId,
									OutputQty = p.Select(x => x.WorkOrder.FinishQty).FirstOrDefault(),
								}).ToList();
					foreach (var dt in dts)
					{
						decimal moistureQty = 0;
						var shippingQty = workFeeds.Where(t => t.ShippingOrder.WorkOrderId == dt.WorkOrderId ).Sum(t => t.ShippingQty);
						// ActualQty sums are nullable, so a null return quantity makes MistakeQty
						// equal the shipped quantity.
						var returnQty = returnDts.Where(t => t.Asn.WorkOrderId == dt.WorkOrderId ).Sum(t => t.ActualQty);
						GrassSilkTreatProductDtl treatDt = new GrassSilkTreatProductDtl();
						treatDt.WorkOrderId = dt.WorkOrderId;
						treatDt.ProcessId = dt.ProcessId;
						treatDt.ProductId = dt.ProductId;
						treatDt.SectionItemId = dt.SectionItemId;
						treatDt.SectionCode = dt.SectionCode;
						treatDt.SectionName = dt.SectionName;
						treatDt.SectionItemId = dt.SectionItemId;
						treatDt.OutputQty = dt.OutputQty;
						treatDt.AccumulateQty = dt.OutputQty;
						treatDt.TreatProductId = silkTrea.Id;
						//失误量=领料量-退料量
						treatDt.MistakeQty = returnQty != null ? shippingQty - returnQty.Value : shippingQty; 
						//进料总量=该工单投入总量-退料总量
						var productFeedRecords = productFeeds.Where(t => t.WorkOrderId == dt.WorkOrderId).ToList();
						// FeedingTotal is feed minus return for the detail's work order, rounded
						// to a whole number: 1234.6 - 34.2 gives 1200.
						treatDt.FeedingTotal = decimal.Round(productFeedRecords.Sum(t => t.FeedQty) - productFeedRecords.Sum(t => t.ReturnQty),0);
						//水分量=该零件投入总量-退料总量
						moistureQty = decimal.Round(productFeedRecords.Where(p => p.ComponentId == dt.SectionItemId).Sum(t => t.FeedQty) - productFeedRecords.Where(p => p.ComponentId == dt.SectionItemId).Sum(t => t.ReturnQty),0);
						// Moisture is the same difference restricted to records whose ComponentId
						// is this section item.
						treatDt.Moisture = moistureQty;
						if (treatDt.FeedingTotal > 0)
						{
							// Proportion is the ratio to two decimals, e.g. 300/1200 = 0.25. Here
							// the view text is the ratio plus "%" (0.25%), while
							// SaveGrassSilkTreatProduct multiplies by 100.
							treatDt.Proportion = decimal.Round(treatDt.Moisture / treatDt.FeedingTotal,2);
							treatDt.ProportionView = treatDt.Proportion.ToString() + "%";
						}
						else
						{
							// A zero or negative FeedingTotal gives Proportion 0 instead of
							// dividing.
							treatDt.Proportion = 0;
							treatDt.ProportionView = treatDt.Proportion.ToString() + "%";
						}
						silkTrea.GrassSilkTreatProductDtlList.Add(treatDt);
					} 
					// Each record is saved as soon as it is built, so records saved before a later
					// exception remain.
					RepositoryFactory.Save(silkTrea);
					oldGssTrea.Add(silkTrea);
				}
				//更改为已生成总表
				if(source ==2)
				{
					// With source 2 the summary is marked converted even when no new record was
					// created for it.
					DB.Update<GrassSilkSummary>().Set(p=>p.IsChange ,true).Where(p=>p.Id==item.Id).Execute();
				}
			}
			var returnStr = sb.ToString();
 			return returnStr;
		}
		/// <summary>
		/// 审核关联数据
		/// </summary>
		public virtual void AuditItemLog(int DayCount)
		{
			using (var dbAccesser = DbAccesserFactory.Create("MES"))
			{ 
				#region 获取不计入的用户列表
				//获取用户配置
				string sqlSeries = "select Top 1 ModelName from AuditItemModel where ModelType = '用户'";
				// Excluded users come from one configuration row as a comma-separated list. With
				// no row the list stays empty and no user is excluded.
				DataTable dtUser = dbAccesser.ExecuteDataTable(sqlSeries);
				List<string>  UserList =  new List<string>();
				//遍历列表
				foreach (DataRow dr in dtUser.Rows)
				{ 
					string model = Convert.ToString(dr["ModelName"]); 
					//列字符串存在UserList
					UserList = model.Split(',').ToList();
				}
				#endregion


				#region 获取模块的审核量存表
				// Every row other than the user row names a module to count.
				string sqlModel = "select ModelName,ModelType from AuditItemModel where ModelType != '用户'";
				DataTable dtModel = dbAccesser.ExecuteDataTable(sqlModel);
				//遍历模块类型
				if (dtModel.Rows.Count > 0)
				{
					//模块存在
					// 1、统计开始时间
					string BeginDate = DateTime.Now.Date.AddDays(DayCount).ToString("yyyy-MM-dd HH:mm:ss");
					// 2、统计结束时间
					string EndDate = DateTime.Now.Date.AddDays(DayCount + 1).ToString("yyyy-MM-dd HH:mm:ss");  

					//清除统计日的数据
					string deleteSql = "delete from AuditItemModelLog where LogTime='"+ BeginDate + "'";
					// Existing rows for that day are deleted first, so rerunning for the same day
					// replaces the counts instead of adding to them.
					dbAccesser.ExecuteNonQuery(deleteSql);

					foreach (DataRow dr in dtModel.Rows)
					{
						//3、查询表，构建对象，保存至数据库
						//循环模块
						string module = dr["ModelName"].ToString();
						string type = dr["ModelType"].ToString();
						IList<OrderInfo> orderInfos = new List<OrderInfo>();
						ILogService service = LogServiceFactory.LogService;
						CYVIVO.LogData.AuditItemCriteria bill7 = new CYVIVO.LogData.AuditItemCriteria();
						// Only the first page of 1000 audit items per module is fetched, and the
						// count is taken over that page.
						bill7.PageSize = 1000;
						bill7.PageNumber = 1;
						bill7.ModuleName = module;   
						bill7.OrderInfos = orderInfos;
						DataList<CYVIVO.LogData.AuditItem> UseTime = service.GetAuditItemList(bill7);
						List<CYVIVO.LogData.AuditItem> useTimeList = UseTime.Data;
						//查询结果
						int count = useTimeList.Where(p => p.LogTime >= Convert.ToDateTime(BeginDate) && p.LogTime < Convert.ToDateTime(EndDate) && p.Type == AuditLogType.LOGSAVE && !UserList.Contains(p.User)).ToList().Count;

						// Module and type values have single quotes doubled before being placed in
						// the SQL text.
						string insertSql = "insert into AuditItemModelLog(ModelName,ModelType,LogTime,LogCount) values ('"+ module.Replace("'", "''") + "','"+ type.Replace("'", "''") + "','"+ BeginDate + "','"+count.ToString()+ "')";
						dbAccesser.ExecuteNonQuery(insertSql);
					}
				}	
				#endregion
			}
		}
		/// <summary>
		/// 获取加工生产数据
		/// </summary>
		public virtual List<GrassSilkTreatProductData> GetGrassSilkTreatProductDatas(double workOrderId)
		{
			List<GrassSilkTreatProductData> datas = new List<GrassSilkTreatProductData>();
			// The inventory organisation is passed to the stored procedure with the work order id.
			int orgId = AppRuntime.InvOrg.Value;
			try
			{
				using (var dbAccesser = DbAccesserFactory.Create("MES"))
				{
					try
					{
						using (IDataReader reader = dbAccesser.ExecuteReader("SEMI_BACKLOG_QUERRY", System.Data.CommandType.StoredProcedure, true,
							dbAccesser.ParameterFactory.CreateParameter("INV_ORG_CODE",orgId, DbType.Int32, ParameterDirection.Input),
							dbAccesser.ParameterFactory.CreateParameter("WORK_ORDER_ID", workOrderId, DbType.Double, ParameterDirection.Input)
							)
						)
						{
 							while (reader.Read())
							{
								var dto = new GrassSilkTreatProductData();
								double woId = 0;
								// Fields that do not parse leave WorkOrderId or InvQty at 0
								// instead of failing the read.
								if (double.TryParse(reader["WORK_ORDER_ID"]?.ToString(), out woId))
								{
									dto.WorkOrderId = woId;
								}
								decimal qty = 0;
								if (decimal.TryParse(reader["AQTY"]?.ToString(), out qty))
								{
									dto.InvQty = qty;
								}
								datas.Add(dto);
							}
						}
					}
					catch (Exception ex)
					{
						throw new ValidationException("获取【当日半成品库存量】失败:{0}".L10nFormat(ex.Message));
					}
				}
			}
			catch (Exception ex)
			{
				// Connection failures are wrapped here. Errors inside the reader are wrapped by
				// the inner catch first and then wrapped again here.
				throw new ValidationException("获取【当日半成品库存量】失败:{0}".L10nFormat(ex.Message));
			}
			return datas;
		}
		/// <summary>
		/// 保存料旋加工统计数据
		/// </summary> 
		public virtual void SaveGrassSilkTreatProduct(CYVIVO.Domain.EntityList<GrassSilkTreatProduct> entityList )
		{ 
			//获取当前盘卷量
			foreach (var item in entityList)
			{
				// One stored-procedure call per record, and InvQty changes only when a returned
				// row matches the work order.
				var silkTreatDtos = GetGrassSilkTreatProductDatas(item.WorkOrderId);
				if (silkTreatDtos != null && silkTreatDtos.Count > 0)
				{
					var silkTreatDto = silkTreatDtos.Where(p => p.WorkOrderId == item.WorkOrderId).FirstOrDefault();
					if (silkTreatDto != null)
					{
						item.InvQty = silkTreatDto.InvQty;
					}
				}
			}
			var orderNos = entityList.Select(p => p.WorkOrder.No).ToList();
			orderNos.AddRange(entityList.SelectMany(p => p.GrassSilkTreatProductDtlList).Select(t => t.WorkOrder.No).ToList());
			var orderIds = entityList.Select(p => p?.WorkOrderId).ToList();
			orderIds.AddRange(entityList.SelectMany(p => p.GrassSilkTreatProductDtlList).Select(t => t?.WorkOrderId).ToList());
			//查询虚仓返检的入库单表头取跟单号分组获取有回退量的数据
			var asnDic = Query<VirtualWhAsnDetail>().LeftJoin<VirtualWhAsn>((x, y) => x.AsnId == y.Id).Where<VirtualWhAsn>((x,y)=> orderNos.Contains(x.OrderNo) && y.OrderType == OrderType.STORAGEA && y.Warehouse.LibraryType == CYVIVO.Warehouses.LibraryType.VIRTUAL).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ActualQty));

			//查询虚仓返检的出库单表头取跟单号分组获取出库量的数据
			var transaction = Query<Transaction>().Where(p => p.State == TransactionState.Enable && p.Name == "虚仓返检").FirstOrDefault();
			// The same named transaction is required as in generation, checked before anything is
			// saved.
			if (null == transaction) throw new ValidationException("单据小类[虚仓返检]不存在".L10N());
			var shippingDic =  Query<VirtualWhOutSoDetail>().LeftJoin<VirtualWhOutSo>((x,y)=>x.ShippingOrderId == y.Id).Where<VirtualWhOutSo>((x,y)=> orderNos.Contains(x.OrderNo) &&y.OrderType == OrderType.SHIPPING && y.TransactionId == transaction.Id).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ShippingQty));
			foreach (var item in entityList)
			{				
				//获取库存量
				var retQty = asnDic.ContainsKey(item.WorkOrder.No) ? asnDic[item.WorkOrder.No].Value : 0;
				var consumeQty = shippingDic.ContainsKey(item.WorkOrder.No) ? shippingDic[item.WorkOrder.No] : 0;
				//修改明细数据
				decimal onHands = 0;
				decimal moisture = 0; 
				//草丝委托料
				var grassSilkTreatProductDtls =Query<GrassSilkTreatProductDtl>().Where(p=>p.TreatProductId==item.Id).ToList();
				// Water is summed from the detail rows as stored in the database, not from the
				// in-memory lines edited below.
				foreach (var treatDt in grassSilkTreatProductDtls)
				{
					var minus = (treatDt.OutputQty + treatDt.OnQty) * treatDt.Proportion;
					moisture += minus;
				}
				//水量
				item.WireDrawing = moisture;
				//半成品草丝数量
				item.SemiProductQty = item.OutputWeight - item.OutputQty;
				//材料转换率
				if (item.WireDrawing > 0)
				{
					// Conversion = (OutputWeight - WireDrawing - OutputQty) / WireDrawing: 500,
					// 100 and 300 give 1, stored as "100.00%", the text that GetUnproducedQty
					// parses. With no water, Moisture is left unchanged.
					onHands = decimal.Round((item.OutputWeight - item.WireDrawing-item.OutputQty) / item.WireDrawing, 4);
					item.Moisture = decimal.Round(onHands * 100,2).ToString() + "%";
				}
				//实时库存量value=虚仓入-虚仓出
				item.RealtimeQty = retQty - consumeQty;
				// These are the in-memory lines. AccumulateQty adds LossRatio as a quantity, and
				// Proportion is recomputed only where FeedingTotal is positive; otherwise the old
				// value is kept.
				foreach (var treatDt in item.GrassSilkTreatProductDtlList)
				{
					//累计量=产出量+在线量+损耗量
					treatDt.AccumulateQty = treatDt.OutputQty + treatDt.OnQty + treatDt.LossRatio;
					//材料转换率=投入原料水分量/投入原料总量
					if (treatDt.FeedingTotal > 0)
					{
						treatDt.Proportion = decimal.Round(treatDt.Moisture / treatDt.FeedingTotal, 2); 
						// Here the view text shows the ratio times 100, so 0.25 displays as
						// "25.00%".
						treatDt.ProportionView = (treatDt.Proportion * 100).ToString() + "%";
					} 
				}
				 
			}
			//保存
			RepositoryFactory.Save(entityList);
			//待产量
			List<GrassLineSwitchData> datas = new List<GrassLineSwitchData>();
			// After the first save, pending quantities for the whole organisation are read with
			// the fixed process-code argument.
			using (var dbAccesser = DbAccesserFactory.Create("MES"))
			{
				try
				{
					using (IDataReader reader = dbAccesser.ExecuteReader("GRASSKB_LINE_SWITCH", System.Data.CommandType.StoredProcedure, true,
						dbAccesser.ParameterFactory.CreateParameter("INV_ORG_CODE", AppRuntime.InvOrg, DbType.Int32, ParameterDirection.Input),
						dbAccesser.ParameterFactory.CreateParameter("PROCESS_CODE", "&&&&&&", DbType.String, ParameterDirection.Input)
						)
					)
					{
						while (reader.Read())
						{
							var dto = new GrassLineSwitchData();
							dto.FactoryName = reader["ORGNAME"]?.ToString();
							dto.ProcessName = reader["PROCESSNAME"]?.ToString();
							// A null or non-numeric WORKORDERID makes Convert throw, and that
							// surfaces as the ValidationException below.
							dto.WorkOrderId = Convert.ToDouble(reader["WORKORDERID"]);
							dto.WorkOrderNo = reader["WORKORDERNO"]?.ToString();
							decimal qty = 0;
							if (decimal.TryParse(reader["QTY"]?.ToString(), out qty))
							{
								dto.Qty = qty;
							}
							datas.Add(dto);
						}
					}
				}
				catch (Exception ex)
				{
					throw new ValidationException("获取【待产量】数据失败:{0}".L10nFormat(ex.Message));
				}
			}
			// The saved records are reloaded by distinct id, in batches through SplitContains,
			// before DeliveredQty is set.
			var oldGssTrea = entityList.Select(p => p.Id).Distinct().ToList();
			var gssTreas = oldGssTrea.SplitContains(splitIds =>
			{
				return Query<GrassSilkTreatProduct>().Where(p => splitIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
			});

			foreach (var item in gssTreas)
			{
				var so = datas.Where(p => p.WorkOrderId == item.WorkOrderId).FirstOrDefault();
				// A work order with no pending row gets DeliveredQty 0, and the reloaded records
				// are saved a second time.
				item.DeliveredQty = so?.Qty ?? 0;
			}
			RepositoryFactory.Save(gssTreas);
			foreach (var item in entityList)
			{
				#region 更新实绩表备注
				// Each record's remark is copied onto its ProductionNote in a separate update.
				DB.Update<ProductionNote>().Set(p => p.WireTreatRemark, item.WireTreatRemark).Where(p => p.Id == item.ProductionNoteId).Execute();	
				#endregion
			}
		}
		/// <summary>
		/// 保存料旋加工统计数据
		/// </summary> 
		public virtual void UpdateGrassSilkTreatProductOnSaved(CYVIVO.Domain.EntityList<GrassSilkTreatProduct> entityList)
		{
			//修改明细数据
			foreach (var item in entityList)
			{
				// Unlike SaveGrassSilkTreatProduct, this sums the in-memory detail lines, so
				// unsaved edits count toward WireDrawing.
				decimal moisture = 0;
				var grassSilkTreatProductDtls = Query<GrassSilkTreatProductDtl>().Where(p => p.TreatProductId == item.Id).ToList();
				foreach (var treatDt in item.GrassSilkTreatProductDtlList)
				{
					var minus = (treatDt.OutputQty + treatDt.OnQty) * treatDt.Proportion;
					moisture += minus;
				}
				//水量
				item.WireDrawing = moisture;
			}
			//保存
			RepositoryFactory.Save(entityList);
		}
		/// <summary>
		/// 获取料旋加工统计编码
		/// </summary> 
		public virtual string GetGrassSilkSummaryNo()
		{
			// The rule is configured per entity type; a missing config or rule throws before any
			// number is generated.
			var setConfig = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(GrassSilkTreatProduct));
			if (setConfig == null || setConfig.BacodeRule == null) throw new ValidationException("请维护半成品草丝待产单号生成规则数据!".L10N());
			// Only the first generated segment is returned.
			return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(setConfig.BacodeRule.Id).FirstOrDefault();
		}
		/// <summary>
		/// 审核料旋加工统计
		/// </summary> 
		public virtual void AuditGrassSilkTreatProduct(List<double> ids, bool isCheck)
		{
			// Auditing stamps ProductionDate with the database time. Unauditing leaves
			// ProductionDate as it is.
			var billDate = RepositoryFactory.Find<GrassSilkTreatProduct>().GetDbTime();
			var treatProducts = Query<GrassSilkTreatProduct>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
			var orderIds = treatProducts.Select(p=>p.WorkOrderId).ToList();
			// Audit and summary flags move together: audited records mark their work orders'
			// summaries converted, and unauditing reopens them, which also makes the records
			// deletable by the next generation run.
			if (isCheck)
			{
				//更改为已审核
				DB.Update<GrassSilkTreatProduct>().Set(p => p.ProductIdentify, YesNo.Yes).Set(p => p.ProductionDate, billDate).Where(p => ids.Contains(p.Id)).Execute();
				//更改合批为已生成总表
				DB.Update<GrassSilkSummary>().Set(p =>p.IsChange, true)
					.Where(p => p.IsChange == false&& orderIds.Contains(p.WorkOrderId)).Execute();
			}
			else
			{
				//更改为未审核
				DB.Update<GrassSilkTreatProduct>().Set(p => p.ProductIdentify, YesNo.No).Where(p => ids.Contains(p.Id)).Execute();
				//更改合批为未生成总表
				DB.Update<GrassSilkSummary>().Set(p =>p.IsChange, false)
					.Where(p => p.IsChange == true && orderIds.Contains(p.WorkOrderId)).Execute();
			}
		}

		/// <summary>
		/// 更新料旋加工统计数据
		/// </summary> 
		public virtual void UpdateGrassSilkTreatProduct(  )
		{
			// Every record with a work order is checked; work orders are loaded in batches by
			// distinct id.
			var treatProducts = Query<GrassSilkTreatProduct>().Where(p => p.WorkOrderId > 0).ToList(new EagerLoadOptions().LoadWithViewProperty());
			var oldGssDistinct = treatProducts.Select(p => p.WorkOrderId).Distinct().ToList();
			var gssWos = oldGssDistinct.SplitContains(splitWoIds =>
			{
				return Query<WorkOrder>().Where(p => splitWoIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
			});
			foreach (var silkTreatProduct in treatProducts)
			{
				var wo = gssWos.Where(p => p.Id==silkTreatProduct.WorkOrderId).FirstOrDefault();
				// Only records whose FeedingWeight differs from PlanQty get an update, one
				// statement each, and a missing work order is skipped.
				if (wo != null && silkTreatProduct.FeedingWeight!=wo.PlanQty)
				{
					DB.Update<GrassSilkTreatProduct>().Set(p => p.FeedingWeight ,wo.PlanQty).Where(p => p.Id == silkTreatProduct.Id).Execute();
				}
				
			} 
	 
		}
	}
}
