/*
 * Converts the in-memory result of an MRP allocation run into database entities and saves them in
 * one call. The demand, supply and supply-demand relation pools are read through the MrpTemplate.
 * TrimOutput runs a fixed sequence: the report header, then the supply rows, whose first step
 * gives advice codes to replenishment supplies and pushes order codes down to dependent demands.
 * Next come the demand, demand-detail and relation rows with their kitting figures, then product
 * and purchase advice, then the report totals. The DicSupplyId, DicDemandId and DicDemandDetailId
 * dictionaries map pool keys to newly generated ids, so later steps can link to rows created
 * earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CYVIVO.Domain;
using CYVIVO.APS.Kitting.MrpAssignLogs;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Relations;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
	/// <summary>
	/// 用chm打开此文档以查看完整内容
	/// MRP算法标准模板中接口输出处理的默认实现类:  输出处理把分配后的数据保存到数据库，即生成需求明细分配表、供应明细分配表、供需关系分配表、采购建议、生产工单建议、分析报告
	/// </summary>
	[Serializable]
    [MonitorPoint("默认微调输出处理", "默认微调输出处理，不作任何处理", InterfaceType.TrimOutput, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class DefaultOutput : IMrpOutput
	{
		/// <summary>
		/// Header entity created first; its Id is copied onto each generated row and returned by
		/// TrimOutput.
		/// </summary>
		public MrpAssignReport AssignReport { get; protected set; }

		/// <summary>
		/// Maps a DemandInfo key to the id of its MrpAssignDemand row; filled while demand rows are
		/// built, first id per key kept.
		/// </summary>
		protected Dictionary<string, double> DicDemandId { get; set; }

		public EntityList<MrpAssignDemand> AssignDemandList { get; protected set; }

		/// <summary>
		/// Maps a demand detail key to the id of its MrpAssignDemandDetail row.
		/// </summary>
		protected Dictionary<string, double> DicDemandDetailId { get; set; }

		public EntityList<MrpAssignDemandDetail> AssignDemandDetailList { get; protected set; }

		/// <summary>
		/// Maps a SupplyInfo key to the id of its MrpAssignSupply row. Supplies outside the filter
		/// range get no entry, so lookups for them yield 0 through GetDicId.
		/// </summary>
		protected Dictionary<string, double> DicSupplyId { get; set; }

		public EntityList<MrpAssignSupply> AssignSupplyList { get; protected set; }

		/// <summary>
		/// Index of the generated supply rows by their Id; built at the end of
		/// GenerateMrpAssignSupplyList.
		/// </summary>
		protected Dictionary<double, MrpAssignSupply> DicAssignSupply { get; set; }

		public EntityList<MrpSupplyDemandRelation> SupplyDemandRelationList { get; protected set; }

		public EntityList<PurchaseAdvice> PurchaseAdviceList { get; protected set; }

		public EntityList<ProductAdvice> ProductAdviceList { get; protected set; }

		/// <summary>
		/// Set at the start of TrimOutput; all Generate methods read it, so they depend on
		/// TrimOutput having run first.
		/// </summary>
		protected MrpTemplate _mrpTemplate { get; set; }

		/// <summary>
		/// One id generator per output object, shared by every step so ids are drawn per entity
		/// type from the same helper.
		/// </summary>
		protected QuickGenerateIdHelper SaveIdHelper { get; set; }

		protected MrpAlgorithmDao _mrpAlgorithmDao;

		/// <summary>
		/// The dictionaries are created once per instance and never cleared, so a second TrimOutput
		/// on the same instance keeps earlier keys, and SetDicId keeps their old ids.
		/// </summary>
		public DefaultOutput()
		{
			this._mrpAlgorithmDao = AppRuntime.Service.Resolve<MrpAlgorithmDao>();
			this.DicDemandDetailId = new Dictionary<string, double>();
			this.DicDemandId = new Dictionary<string, double>();
			this.DicSupplyId = new Dictionary<string, double>();
			this.SaveIdHelper = new QuickGenerateIdHelper();
		}

		/// <summary>
		/// The order of calls matters. Supplies precede demands because demand rows read
		/// DicSupplyId and the order codes assigned during supply generation. Advice precedes the
		/// report update because the totals count the advice lists. Returns the new report id.
		/// </summary>
		public virtual double TrimOutput(MrpTemplate mrpTemplate)
		{
			this._mrpTemplate = mrpTemplate;
			// The same ConvertDB log call before and after the conversion brackets this phase in
			// the assignment log.
			this._mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.ConvertDB, "");
			this.GenerateMrpAssignReport();
			this.GenerateMrpAssignSupplyList();
			this.GenerateMrpAssignDemandList();
			this.GenerateAdviceData();
			this.UpdateMrpAssignReport();
			this._mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.ConvertDB, "");
			// Bundles every generated list with the project's DeleteReplenish flag and ProjectType
			// for the data access layer.
			MrpResult mrpResult = new MrpResult
			{
				AssignReport = this.AssignReport,
				AssignDemandList = this.AssignDemandList,
				AssignDemandDetailList = this.AssignDemandDetailList,
				AssignSupplyList = this.AssignSupplyList,
				SupplyDemandRelationList = this.SupplyDemandRelationList,
				PurchaseAdviceList = this.PurchaseAdviceList,
				ProductAdviceList = this.ProductAdviceList,
				deleteReplenish = this._mrpTemplate.MrpAssignProject.DeleteReplenish,
				ProjectType = this._mrpTemplate.MrpAssignProject.ProjectType
			};

			// Nothing is persisted before this point; all rows are built in memory and saved in
			// this single call.
			this._mrpAlgorithmDao.SaveAssignResult(mrpResult);

			return this.AssignReport.Id;
		}

		/// <summary>
		/// Copies project identity, assignment time and deadline onto a new report, and zeroes the
		/// totals that UpdateMrpAssignReport fills in later.
		/// </summary>
		protected virtual void GenerateMrpAssignReport()
		{
			this.AssignReport = new MrpAssignReport();
			this.AssignReport.Id = this.SaveIdHelper.GetNewId<MrpAssignReport>();
			this.AssignReport.MrpAssignProjectId = this._mrpTemplate.MrpAssignProject.Id;
			this.AssignReport.AssignName = this._mrpTemplate.MrpAssignProject.Name;
			this.AssignReport.AssignTime = this._mrpTemplate.AssignTime;
			this.AssignReport.ProjectType = this._mrpTemplate.MrpAssignProject.ProjectType;
			this.AssignReport.AssignEndTime = this._mrpTemplate.DeadLine;
			this.AssignReport.IsSyncData = this._mrpTemplate.IsSyncData;
			this.AssignReport.DemandOrderQty = decimal.Zero;
			this.AssignReport.KittingOrderQty = decimal.Zero;
			this.AssignReport.KittingRate = decimal.Zero;
			this.AssignReport.ProductAdviceQty = decimal.Zero;
			this.AssignReport.PurchaseAdviceQty = decimal.Zero;

			//记录分配方案参数
			StringBuilder remark = new StringBuilder();
			remark.Append("MRP分配方案参数如下:".L10N());
			// Numbering only advances for flags that are on, so with ProductReplenish and
			// KeepRelated enabled they appear as items 1 and 2.
			int paramIndex = 1;
			if (this._mrpTemplate.MrpAssignProject.ProductReplenish)
			{
				remark.Append("{0}.生产建议补充;".L10nFormat(paramIndex++));
			}
			if (this._mrpTemplate.MrpAssignProject.PurchaseReplenish)
			{
				remark.Append("{0}.采购建议补充;".L10nFormat(paramIndex++));
			}
			if (this._mrpTemplate.MrpAssignProject.KeepRelated)
			{
				remark.Append("{0}.维持关联;".L10nFormat(paramIndex++));
			}
			if (this._mrpTemplate.MrpAssignProject.DeleteReplenish)
			{
				remark.Append("{0}.删除补充;".L10nFormat(paramIndex));
			}
			// Each project detail adds one bracketed segment with its execute number, ranges,
			// filters, sorts and comma-joined execute captions.
			for (int i = 0; i < this._mrpTemplate.MrpAssignProject.MrpAssignProjectDetailList.Count; i++)
			{
				MrpAssignProjectDetail projectDetail = this._mrpTemplate.MrpAssignProject.MrpAssignProjectDetailList[i];
				remark.Append("[方案明细" + projectDetail.ExecuteNo);
				remark.Append(";需求范围:" + projectDetail.DemandRange);
				remark.Append(";供应范围:" + projectDetail.SupplyRange);
				remark.Append(";需求筛选:" + projectDetail.DemandWhere);
				remark.Append(";需求排序:" + projectDetail.DemandSort);
				remark.Append(";供应筛选:" + projectDetail.SupplyWhere);
				remark.Append(";供应排序:" + projectDetail.SupplySort);
				remark.Append(";执行参数:" + string.Join(",", projectDetail.ExecuteList.Select(a => a.ExecuteCaption)));
				remark.Append(";]");
			}
			this.AssignReport.Remark = remark.ToString();
		}

		/// <summary>
		/// Builds one MrpAssignSupply per in-range supply in the pool and registers its id for
		/// later linking.
		/// </summary>
		protected virtual void GenerateMrpAssignSupplyList()
		{
			EntityList<MrpAssignSupply> tmpAssignSupplyList = new EntityList<MrpAssignSupply>();
			List<SupplyInfo> tmpSupplyInfoList = this._mrpTemplate.SupplyPool.GetSupplyInfos();
			// Must run before the loop: it writes new advice codes into SourceOrder of
			// replenishment supplies, which is then copied into SupplyOrderCode.
			this.GenerateDemandAndSupplyCodes(tmpSupplyInfoList);

			foreach (SupplyInfo tmpSupplyInfo in tmpSupplyInfoList)
			{
				// Out-of-range supplies get no row and no DicSupplyId entry.
				if (tmpSupplyInfo.IsFilterRange == false)
				{
					continue;
				}

				MrpAssignSupply assignSupply = new MrpAssignSupply();
				double assignSupplyId = this.SaveIdHelper.GetNewId<MrpAssignSupply>();
				this.SetDicId(this.DicSupplyId, tmpSupplyInfo.GetKey(), assignSupplyId);
				assignSupply.Id = assignSupplyId;
				assignSupply.SupplyOrderCode = tmpSupplyInfo.SourceOrder;
				assignSupply.SupplyLineNo = tmpSupplyInfo.SourceOrderLine;
				assignSupply.SpecialNo = tmpSupplyInfo.SpecialNo;
				assignSupply.ItemExtProp = tmpSupplyInfo.ItemExtProp;
				assignSupply.ItemExtPropName = tmpSupplyInfo.ItemExtPropName;

				// Only the four in-transit supply types receive an expected delivery date; other
				// types leave it unset.
				if (tmpSupplyInfo.SupplyType == SupplySourceType.OnWayPurchaseOrder || tmpSupplyInfo.SupplyType == SupplySourceType.OnWayPurchaseRequest
					|| tmpSupplyInfo.SupplyType == SupplySourceType.OnWayWillInStock || tmpSupplyInfo.SupplyType == SupplySourceType.OnWayWillTest)
				{
					assignSupply.ExpectedDeliveryDate = tmpSupplyInfo.SupplyDate;
				}

				assignSupply.AvailableQty = tmpSupplyInfo.AvailableQty;
				assignSupply.WarehouseId = tmpSupplyInfo.WarehouseId;
				assignSupply.WorkShopId = tmpSupplyInfo.WorkShopId;
				assignSupply.MrpAssignReportId = this.AssignReport.Id;
				assignSupply.MrpAssignReport = this.AssignReport;
				assignSupply.SupplierId = tmpSupplyInfo.SupplierId;
				assignSupply.ItemId = tmpSupplyInfo.ItemId;
				assignSupply.SupplySourceType = tmpSupplyInfo.SupplyType;

				//采购提前期
				tmpAssignSupplyList.Add(assignSupply);
				// The row is already in the list, but it is the same object, so these fields still
				// appear in it. Replenishment purchase advice takes its arrival date from
				// SupplyDate and its lead time from DicItemInfo. A missing item leaves
				// PurchaseAdvance unset, and a null lead time gives 0.
				if (tmpSupplyInfo.IsReplenish && tmpSupplyInfo.SupplyType == SupplySourceType.PurchaseAdvice)
				{
					assignSupply.ArrivalDate = tmpSupplyInfo.SupplyDate;
					//赋值采购提前期
					CYVIVO.Items.ItemProductLeadDay itemProductLeadDay = null;
					if (this._mrpTemplate.DicItemInfo.TryGetValue(tmpSupplyInfo.ItemId, out itemProductLeadDay))
						assignSupply.PurchaseAdvance = itemProductLeadDay.PurchaseLeadTime.GetValueOrDefault();
				}
			}
			this.AssignSupplyList = tmpAssignSupplyList;
			// ToDictionary requires the generated ids to be unique.
			this.DicAssignSupply = this.AssignSupplyList.ToDictionary(p => p.Id);
		}

		/// <summary>
		/// Counts the replenishment supplies of each advice type that still lack a SourceOrder,
		/// then asks the matching service once for exactly that many new numbers. For example,
		/// three uncoded product-advice replenishments request three codes, which are consumed in
		/// relation order through productAdviceIndex. It then walks every relation to set supply
		/// codes and the order-code chain of demands.
		/// </summary>
		protected virtual void GenerateDemandAndSupplyCodes(List<SupplyInfo> supplyInfos)
		{
			//产出单号、采购单号计数
			int productAdviceIndex = 0, purchaseAdviceIndex = 0;
			int productAdviceCount = supplyInfos.Count(p => p.IsReplenish == true && p.SupplyType == SupplySourceType.ProductAdvice && string.IsNullOrEmpty(p.SourceOrder));
			int purchaseAdviceCount = supplyInfos.Count(p => p.IsReplenish == true && p.SupplyType == SupplySourceType.PurchaseAdvice && string.IsNullOrEmpty(p.SourceOrder));
			List<string> productAdviceCodes = new List<string>();
			if (productAdviceCount > 0)
			{
				productAdviceCodes.AddRange(AppRuntime.Service.Resolve<ProductAdviceService>().GetOrderOtherwiseAdviceNo(productAdviceCount));
			}
			List<string> purchaseAdviceCodes = new List<string>();
			if (purchaseAdviceCount > 0)
			{
				purchaseAdviceCodes.AddRange(AppRuntime.Service.Resolve<PurchaseAdviceService>().GetAdviceNos(purchaseAdviceCount));
			}

			//分类汇总需求数据
			List<DemandInfo> tempDemandInfos = this._mrpTemplate.DemandPool.GetDemandInfos();
			// Groups demands that were generated from a supply, keyed by that supply's key, so a
			// supply's code can be pushed down to the demands beneath it.
			Dictionary<string, List<DemandInfo>> dicReplenishDemand = tempDemandInfos.Where(p => p.SourceSupplyInfo != null)
				.GroupBy(p => p.SourceSupplyInfo.GetKey())
				.ToDictionary(p => p.Key, p => p.ToList());

			//循环处理供需关系，设置供应单号，倒推上层需求单号
			List<SupplyDemandRelation> tempRelations = this._mrpTemplate.SupplyDemandPool.GetRelationList();
			// Once a replenishment supply receives its code, SourceOrder is no longer empty. Later
			// relations of the same supply therefore take the SetNormalOrderRelCode branch and do
			// not consume another code, which keeps usage equal to the counts above.
			foreach (SupplyDemandRelation tmpSDRelation in tempRelations)
			{
				SupplyInfo tmpSupplyInfo = tmpSDRelation.Supply;
				//根据供应单号找到关联的需求，设下级需求的上级需求单号
				if (tmpSupplyInfo.IsReplenish && string.IsNullOrEmpty(tmpSupplyInfo.SourceOrder))
				{
					//设置补充类供需关系的单号
					this.SetReplenishOrderRelCode(tmpSDRelation, dicReplenishDemand, productAdviceCodes, ref productAdviceIndex, purchaseAdviceCodes, ref purchaseAdviceIndex);
				}
				else
				{
					this.SetNormalOrderRelCode(tmpSDRelation, dicReplenishDemand);
				}
			}
		}

		/// <summary>
		/// Takes the next unused code for the supply's type and stores it as SourceOrder. For
		/// product advice it also relabels the demands generated from this supply: their OrderCode
		/// becomes the new code and their AboveOrderCode becomes the served demand's code. Purchase
		/// advice gets only the code, and other supply types are left unchanged.
		/// </summary>
		private void SetReplenishOrderRelCode(SupplyDemandRelation tmpSDRelation
			, Dictionary<string, List<DemandInfo>> dicReplenishDemand
			, List<string> productAdviceCodes, ref int productAdviceIndex
			, List<string> purchaseAdviceCodes, ref int purchaseAdviceIndex)
		{
			DemandInfo tmpDemandInfo = tmpSDRelation.Demand;
			SupplyInfo tmpSupplyInfo = tmpSDRelation.Supply;
			if (tmpSupplyInfo.SupplyType == SupplySourceType.ProductAdvice)
			{
				string adviceCode = productAdviceCodes[productAdviceIndex++];
				tmpSupplyInfo.SourceOrder = adviceCode;

				List<DemandInfo> demandInfoList = null;
				if (dicReplenishDemand.TryGetValue(tmpSupplyInfo.GetKey(), out demandInfoList))
				{
					foreach (DemandInfo demand in demandInfoList)
					{
						demand.OrderCode = adviceCode;
						demand.AboveOrderCode = tmpDemandInfo.OrderCode;

						// Example: a served demand SO1 with no top code and a new advice code P1
						// gives children OrderCode P1, AboveOrderCode SO1 and TopOrderCode P1. If
						// SO1's top were T0, the children would get T0.
						demand.TopOrderCode = string.IsNullOrEmpty(tmpDemandInfo.TopOrderCode) ? demand.OrderCode : tmpDemandInfo.TopOrderCode;
					}
				}
			}
			else if (tmpSupplyInfo.SupplyType == SupplySourceType.PurchaseAdvice)
			{
				string adviceCode = purchaseAdviceCodes[purchaseAdviceIndex++];
				tmpSupplyInfo.SourceOrder = adviceCode;
			}
		}

		/// <summary>
		/// First fills a missing TopOrderCode on the served demand. Product-type demands are their
		/// own top. Demands generated from a supply inherit the top of the first demand that supply
		/// serves, or use their own code when that supply has no relations.
		/// </summary>
		private void SetNormalOrderRelCode(SupplyDemandRelation tmpSDRelation, Dictionary<string, List<DemandInfo>> dicReplenishDemand)
		{
			DemandInfo tmpDemandInfo = tmpSDRelation.Demand;
			SupplyInfo tmpSupplyInfo = tmpSDRelation.Supply;
			if (string.IsNullOrEmpty(tmpDemandInfo.TopOrderCode))
			{
				if (tmpDemandInfo.Type == CYVIVO.Items.ItemType.Product)
				{
					tmpDemandInfo.TopOrderCode = tmpDemandInfo.OrderCode;
				}
				else if (tmpDemandInfo.SourceSupplyInfo != null)
				{
					var demandRelations = this._mrpTemplate.SupplyDemandPool.GetRelationBySupplyId(tmpDemandInfo.SourceSupplyInfo.GetKey());
					tmpDemandInfo.TopOrderCode = demandRelations.IsNullOrEmpty() ? tmpDemandInfo.OrderCode : demandRelations.First().Demand.TopOrderCode;
				}
			}

			// Also reached by replenishment product advices on their second and later relations,
			// so dependent demands end up with the AboveOrderCode of the last relation processed
			// for that supply.
			if (tmpSupplyInfo.SupplyType == SupplySourceType.ProductAdvice)
			{
				var replenishDemands = new List<DemandInfo>();
				if (dicReplenishDemand.TryGetValue(tmpSupplyInfo.GetKey(), out replenishDemands))
				{
					foreach (var item in replenishDemands)
					{
						item.OrderCode = tmpSupplyInfo.SourceOrder;
						item.AboveOrderCode = tmpDemandInfo.OrderCode;

						item.TopOrderCode = string.IsNullOrEmpty(tmpDemandInfo.TopOrderCode) ? item.OrderCode : tmpDemandInfo.TopOrderCode;
					}
				}
			}

		}

		/// <summary>
		/// Builds one MrpAssignDemand per demand with at least one in-range detail, then its detail
		/// and relation rows, then rolls kitting figures up from the details.
		/// </summary>
		protected virtual void GenerateMrpAssignDemandList()
		{
			this.AssignDemandList = new EntityList<MrpAssignDemand>();
			this.AssignDemandDetailList = new EntityList<MrpAssignDemandDetail>();
			this.SupplyDemandRelationList = new EntityList<MrpSupplyDemandRelation>();
			List<SupplySourceType> srcTypes = new List<SupplySourceType>()
			{
				SupplySourceType.ProductAdvice,
				SupplySourceType.ProductOrder,
				SupplySourceType.ProductPlan,
				SupplySourceType.ProductSchedule
			};
			var supplyInfos = this._mrpTemplate.SupplyPool.GetSupplyInfos();
			// Production-type supplies keyed by order code let a production demand without
			// SourceSupplyInfo find the supply carrying the same order code; ToDictionary needs
			// those codes to be distinct.
			var supplyInfoDic = supplyInfos.Where(p => srcTypes.Contains(p.SupplyType))
				.ToDictionary(p => p.SourceOrder);

			List<DemandInfo> tmpDemandInfoList = this._mrpTemplate.DemandPool.GetDemandInfos();
			foreach (DemandInfo tmpDemandInfo in tmpDemandInfoList)
			{
				List<DemandDetailInfo> tmpDemandDetailInfoList = this._mrpTemplate.DemandMaterialPool.GetDemandDetailInfos(tmpDemandInfo.GetKey());
				// All on an empty list is true, so a demand with no detail lines is skipped as
				// well.
				if (tmpDemandDetailInfoList.All(a => a.IsFilterRange == false))
				{
					continue;
				}

				MrpAssignDemand newAssignDemand = new MrpAssignDemand();
				double newAssignDemandId = this.SaveIdHelper.GetNewId<MrpAssignDemand>();
				this.SetDicId(this.DicDemandId, tmpDemandInfo.GetKey(), newAssignDemandId);
				newAssignDemand.Id = newAssignDemandId;
				// Placeholder kitting values; UpdateDemandKittingData overwrites them once the
				// details exist.
				newAssignDemand.KittingQty = decimal.Zero;
				newAssignDemand.KittingState = KittingState.NotReady;
				newAssignDemand.SaleOrderCode = tmpDemandInfo.SaleCode;
				newAssignDemand.ProductOrderCode = tmpDemandInfo.OrderCode;
				newAssignDemand.AboveOrderCode = tmpDemandInfo.AboveOrderCode;
				newAssignDemand.TopOrderCode = tmpDemandInfo.TopOrderCode;
				newAssignDemand.ProcessOrderCode = tmpDemandInfo.TechOrderCode;
				newAssignDemand.WoNo = tmpDemandInfo.WoNo;
				newAssignDemand.PlanCode = tmpDemandInfo.PlanCode;
				newAssignDemand.PlanTaskDetailId = tmpDemandInfo.PlanTaskDetailId;
				newAssignDemand.ItemExtProp = tmpDemandInfo.ItemExtProp;
				newAssignDemand.ItemExtPropName = tmpDemandInfo.ItemExtPropName;
				newAssignDemand.RequireDate = tmpDemandInfo.RequireStartDate;
				newAssignDemand.RequireDelivery = tmpDemandInfo.Delivery;
				newAssignDemand.DemandQty = tmpDemandInfo.PlanAmount;
				newAssignDemand.MrpAssignReportId = this.AssignReport.Id;
				newAssignDemand.ReleaseStatus = tmpDemandInfo.ReleaseStatus;
				newAssignDemand.ItemId = tmpDemandInfo.ItemId;
				newAssignDemand.DemandSourceType = tmpDemandInfo.DemandType;
				newAssignDemand.ProductAdvance = (decimal)tmpDemandInfo.ProductAdvance;

				//SourceSupplyId赋值
				if (tmpDemandInfo.SourceSupplyInfo != null)
				{
					var srcSupplyId = this.GetDicId(this.DicSupplyId, tmpDemandInfo.SourceSupplyInfo.GetKey());
					newAssignDemand.SourceSupplyId = srcSupplyId;
				}
				else if ((tmpDemandInfo.DemandType == DemandSourceType.ProductAdvice
					|| tmpDemandInfo.DemandType == DemandSourceType.ProductOrder
					|| tmpDemandInfo.DemandType == DemandSourceType.ProductSchedule
					|| tmpDemandInfo.DemandType == DemandSourceType.ProductPlan)
					&& supplyInfoDic.ContainsKey(tmpDemandInfo.OrderCode))
				{
					var srcSupplyId = this.GetDicId(this.DicSupplyId, supplyInfoDic[tmpDemandInfo.OrderCode].GetKey());
					newAssignDemand.SourceSupplyId = srcSupplyId;
				}

				//最低库存的产品提前期=null
				if (newAssignDemand.DemandSourceType == DemandSourceType.MinStock
					|| newAssignDemand.DemandSourceType == DemandSourceType.SaleOrder)
				{
					newAssignDemand.ProductAdvance = null;
				}

				this.AssignDemandList.Add(newAssignDemand);

				// Collects only this demand's detail rows so the kitting roll-up sees them alone.
				List<MrpAssignDemandDetail> newDemandDetailList = new List<MrpAssignDemandDetail>();
				foreach (DemandDetailInfo dm in tmpDemandDetailInfoList)
				{
					this.GenerateMrpAssignDemandDetailList(dm, newAssignDemand, newDemandDetailList);
				}
				//刷新齐套计算
				UpdateDemandKittingData(tmpDemandInfo.ProductId, newAssignDemand, newDemandDetailList);
			}
		}

		/// <summary>
		/// Computes a detail's kitting state. With RemainQty at or below 0 the detail is fully
		/// allocated: Prepareed if no allocated supply arrives after the start date, otherwise
		/// InfoPrepareed dated at the latest late arrival. Any remaining quantity keeps it
		/// NotReady.
		/// </summary>
		protected virtual void GenerateMrpAssignDemandDetailList(DemandDetailInfo tmpDemandDetailInfo, MrpAssignDemand newAssignDemand, List<MrpAssignDemandDetail> newDemandDetailList)
		{
			if (tmpDemandDetailInfo.IsFilterRange == false)
			{
				return;
			}
			KittingState kittingState = KittingState.NotReady;
			decimal kittingQty = 0;
			DateTime requireDate;
			MrpAssignDemandDetail newAssignDemandDetail = new MrpAssignDemandDetail();
			double newDetailId = this.SaveIdHelper.GetNewId<MrpAssignDemandDetail>();
			string demandDetailKey = tmpDemandDetailInfo.GetDemandDetailKey();
			List<SupplyDemandRelation> tmpDemandRelationList = this._mrpTemplate.SupplyDemandPool.GetRelationByDemandDetailId(demandDetailKey);

			requireDate = tmpDemandDetailInfo.RequireStartDate;
			//根据供需分配情况、物料需求量、物料供应量、物料供应日期和uniqueId来计算分配方案是否能够齐套，同时更新该方案的齐套数量和预计齐套日期
			if (tmpDemandDetailInfo.RemainQty <= 0)
			{
				// Example: start date day 10 with supplies arriving day 8 and day 12 gives
				// InfoPrepareed, and requireDate moves to day 12.
				List<SupplyInfo> tempSupplyInfos = tmpDemandRelationList.Where(p => p.Supply.SupplyDate > requireDate)
					.Select(p => p.Supply).ToList();
				kittingState = KittingState.Prepareed;
				if (tempSupplyInfos.Count > 0)
				{
					kittingState = KittingState.InfoPrepareed;
					var maxDate = tempSupplyInfos.Max(p => p.SupplyDate);
					requireDate = maxDate;
				}
			}

			//供应情况（供应日期小于需求物料开工日期，同时分配物料量之和大于物料需求量 则为已齐套，否则齐套数量=供应日期小于需求物料开工日期的MIN(分配物料量/物料用量)
			if (kittingState == KittingState.Prepareed)
			{
				// Only Prepareed uses the full AssignQty. InfoPrepareed and NotReady count only
				// on-time relations, so 60 arriving day 8 plus 40 arriving day 12 gives 60.
				kittingQty = tmpDemandDetailInfo.AssignQty;
			}
			else
			{
				List<SupplyDemandRelation> srs = tmpDemandRelationList.Where(p => p.Supply.SupplyDate <= tmpDemandDetailInfo.RequireStartDate).ToList();
				if (srs.Any())
				{
					kittingQty = srs.Sum(p => p.DemandQty);
				}
			}

			this.SetDicId(this.DicDemandDetailId, demandDetailKey, newDetailId);
			newAssignDemandDetail.KittingQty = kittingQty;
			newAssignDemandDetail.KittingState = kittingState;
			// A Prepareed detail keeps ExpectKittingDate null, which UpdateDemandKittingData
			// relies on.
			if (newAssignDemandDetail.KittingState != KittingState.Prepareed)
			{
				newAssignDemandDetail.ExpectKittingDate = requireDate;
			}
			newAssignDemandDetail.Id = newDetailId;
			newAssignDemandDetail.MrpAssignReportId = this.AssignReport.Id;
			newAssignDemandDetail.MrpAssignDemandId = newAssignDemand.Id;
			newAssignDemandDetail.MrpAssignDemand = newAssignDemand;

			newAssignDemandDetail.ItemId = tmpDemandDetailInfo.ItemId;
			newAssignDemandDetail.ItemExtProp = tmpDemandDetailInfo.ItemExtProp;
			newAssignDemandDetail.ItemExtPropName = tmpDemandDetailInfo.ItemExtPropName;
			newAssignDemandDetail.UnitQty = tmpDemandDetailInfo.UnitQty;
			newAssignDemandDetail.DemandQty = tmpDemandDetailInfo.RequireQty;
			newAssignDemandDetail.ProcessTechOrderBomId = tmpDemandDetailInfo.ProcessTechOrderBomId;

			this.AssignDemandDetailList.Add(newAssignDemandDetail);
			newDemandDetailList.Add(newAssignDemandDetail);

			List<MrpSupplyDemandRelation> newDemandRelationList = this.GenerateMrpSupplyDemandRelationList(newAssignDemandDetail, demandDetailKey);
			// For non-Prepareed details that have relation rows, the expected date is replaced by
			// the latest supply date across all of the detail's relations.
			if (newAssignDemandDetail.ExpectKittingDate != null && newDemandRelationList.Count > 0)
			{
				newAssignDemandDetail.ExpectKittingDate = newDemandRelationList.Max(p => p.SupplyDate);
			}
			this.SupplyDemandRelationList.AddRange(newDemandRelationList);
		}

		/// <summary>
		/// Creates one relation row per pool relation of the detail key, linked to the detail's new
		/// id and to the supply row through DicSupplyId. The link is 0 if the supply was out of
		/// range. An empty list is returned when the detail has no relations.
		/// </summary>
		protected virtual List<MrpSupplyDemandRelation> GenerateMrpSupplyDemandRelationList(MrpAssignDemandDetail newDemandDetail, string demandDetailKey)
		{
			List<MrpSupplyDemandRelation> newRelationList = new List<MrpSupplyDemandRelation>();
			List<SupplyDemandRelation> tmpDemandRelationList = this._mrpTemplate.SupplyDemandPool.GetRelationByDemandDetailId(demandDetailKey);
			if (tmpDemandRelationList.IsNullOrEmpty())
			{
				return newRelationList;
			}
			else
			{
				foreach (SupplyDemandRelation mdr in tmpDemandRelationList)
				{
					string supplyKey = mdr.Supply.GetKey();
					double supplyId = this.GetDicId(this.DicSupplyId, supplyKey);
					MrpSupplyDemandRelation newDemandRelation = new MrpSupplyDemandRelation();
					double newDemandRelationId = this.SaveIdHelper.GetNewId<MrpSupplyDemandRelation>();
					newDemandRelation.Id = newDemandRelationId;
					newDemandRelation.ExecuteNo = mdr.ExecuteNo;
					newDemandRelation.SupplyDate = mdr.Supply.SupplyDate;
					newDemandRelation.SupplyQty = mdr.SupplyQty;
					newDemandRelation.DemandQty = mdr.DemandQty;
					newDemandRelation.CurAvailableQty = mdr.SupplyAvailableQty;
					newDemandRelation.MrpAssignReportId = this.AssignReport.Id;
					newDemandRelation.MrpAssignDemandDetailId = newDemandDetail.Id;
					newDemandRelation.MrpAssignSupplyId = supplyId;
					newDemandRelation.AssignBasis = mdr.AssignMode.ToLabel();
					newRelationList.Add(newDemandRelation);
				}
				return newRelationList;
			}
		}

		/// <summary>
		/// Rolls detail kitting up to the demand using only details whose item the kitting config
		/// marks as a kitting item for the product. Kitting quantity is the floor of the smallest
		/// KittingQty/UnitQty: 25/2=12.5 and 30/3=10 give 10. The state is NotReady if any detail
		/// is, else InfoPrepareed if any is, else Prepareed.
		/// </summary>
		protected virtual void UpdateDemandKittingData(double productId, MrpAssignDemand newAssignDemand, List<MrpAssignDemandDetail> newDemandDetailList)
		{
			if (newAssignDemand == null)
			{
				return;
			}
			ItemKittingConfigPool kittingPool = this._mrpTemplate.KittingConfigPool;
			List<MrpAssignDemandDetail> kittingDetailList = newDemandDetailList.Where(p => kittingPool.IsKittingItem(productId, p.ItemId)).ToList();

			if (kittingDetailList.Any())
			{
				List<decimal> kittingQtyList = kittingDetailList.Select(p => p.KittingQty / p.UnitQty).ToList();
				newAssignDemand.KittingQty = Math.Floor(kittingQtyList.Min());

				newAssignDemand.KittingState = KittingState.NotReady;
				// Flags the details that took part in the roll-up.
				kittingDetailList.ForEach(p => p.IsAffectKitting = YesNo.Yes);

				// Prepareed details have no expected date, so the demand gets one only when none
				// of its kitting details is Prepareed.
				if (kittingDetailList.All(p => p.ExpectKittingDate != null))
				{
					newAssignDemand.ExpectKittingDate = kittingDetailList.Max(p => p.ExpectKittingDate.Value);
				}
				if (kittingDetailList.Any(p => p.KittingState == KittingState.NotReady))
				{
					newAssignDemand.KittingState = KittingState.NotReady;
				}
				else if (kittingDetailList.Any(p => p.KittingState == KittingState.InfoPrepareed))
				{
					newAssignDemand.KittingState = KittingState.InfoPrepareed;
				}
				else
				{
					newAssignDemand.KittingState = KittingState.Prepareed;
				}

			}
			else
			{
				// Without kitting items the demand counts as fully kitted at its own quantity and
				// required date.
				newAssignDemand.KittingQty = newAssignDemand.DemandQty;
				newAssignDemand.KittingState = KittingState.Prepareed;
				newAssignDemand.ExpectKittingDate = newAssignDemand.RequireDate;
			}
		}

		protected virtual void UpdateMrpAssignReport()
		{
			this.AssignReport.DemandOrderQty = this.AssignDemandList.Count;
			this.AssignReport.KittingOrderQty = this.AssignDemandList.Count(a => a.KittingState == KittingState.Prepareed);
			// Percentage rounded to one decimal, guarded against zero demands; 7 kitted of 20
			// gives 35.0.
			this.AssignReport.KittingRate = this.AssignReport.DemandOrderQty == 0 ? decimal.Zero : Math.Round(this.AssignReport.KittingOrderQty / this.AssignReport.DemandOrderQty * 100, 1);
			this.AssignReport.ProductAdviceQty = this.ProductAdviceList.Count;
			this.AssignReport.PurchaseAdviceQty = this.PurchaseAdviceList.Count;
		}

		/// <summary>
		/// Creates advice entities only for replenishment supplies of the two advice types; other
		/// supplies produce none.
		/// </summary>
		protected virtual void GenerateAdviceData()
		{
			this.ProductAdviceList = new EntityList<ProductAdvice>();
			this.PurchaseAdviceList = new EntityList<PurchaseAdvice>();
			List<DemandInfo> tempDemandInfos = this._mrpTemplate.DemandPool.GetDemandInfos();
			// For each AboveOrderCode, lists the distinct order codes of demands beneath it, used
			// as an advice's lower order codes.
			Dictionary<string, List<string>> dicUpperOrderCode = tempDemandInfos.GroupBy(p => p.AboveOrderCode).ToDictionary(p => p.Key, p => p.Select(a => a.OrderCode).Distinct().ToList());

			List<SupplyInfo> tmpSupplyInfoList = this._mrpTemplate.SupplyPool.GetSupplyInfos();
			foreach (SupplyInfo tmpSupplyInfo in tmpSupplyInfoList)
			{
				if (!tmpSupplyInfo.IsReplenish)
				{
					continue;
				}
				if (tmpSupplyInfo.SupplyType == SupplySourceType.ProductAdvice)
				{
					this.GenerateProductAdvice(tmpSupplyInfo, dicUpperOrderCode);
				}
				else if (tmpSupplyInfo.SupplyType == SupplySourceType.PurchaseAdvice)
				{
					this.GeneratePurchaseAdvice(tmpSupplyInfo);
				}
			}
		}

		/// <summary>
		/// Uses the supply's first relation as the representative demand for sale order, lead time,
		/// demand type, customer and upper code, so the supply is expected to have at least one
		/// relation.
		/// </summary>
		protected virtual void GenerateProductAdvice(SupplyInfo tmpSupplyInfo, Dictionary<string, List<string>> dicUpperOrderCode)
		{
			var relations = this._mrpTemplate.SupplyDemandPool.GetRelationBySupplyId(tmpSupplyInfo.GetKey());
			var baseRel = relations.First();
			ProductAdvice item = new ProductAdvice();
			item.Id = this.SaveIdHelper.GetNewId<ProductAdvice>();
			item.ProjectType = this._mrpTemplate.MrpAssignProject.ProjectType;
			item.Code = tmpSupplyInfo.SourceOrder;
			item.SaleOrder = baseRel.Demand.SaleCode;
			item.ItemExtProp = tmpSupplyInfo.ItemExtProp;
			item.ItemExtPropName = tmpSupplyInfo.ItemExtPropName;
			item.DemandQty = tmpSupplyInfo.AvailableQty;
			item.RequireDelivery = tmpSupplyInfo.SupplyDate;
			item.PromiseDelivery = tmpSupplyInfo.SupplyDate;
			// The cast to int drops any fraction, so a lead time of 2.7 becomes 2.
			item.ProduceLeadTime = (int)baseRel.Demand.ProductAdvance;
			item.DemandType = baseRel.Demand.DemandType;
			item.CustomerId = baseRel.Demand.CustomerId;
			item.ItemId = tmpSupplyInfo.ItemId;
			// An advice serving a sale order starts its own chain and is its own top order.
			item.TopOrderCode = baseRel.Demand.DemandType == DemandSourceType.SaleOrder ? item.Code : baseRel.Demand.TopOrderCode;
			item.UpperOrderCode = baseRel.Demand.OrderCode;
			//下层单号
			List<string> lowerOrderCodes = null;
			if (dicUpperOrderCode.TryGetValue(item.Code, out lowerOrderCodes))
			{
				item.LowerOrderCode = string.Join(",", lowerOrderCodes);
			}
			item.CreateType = CreateType.SysCreate;
			item.ReportId = this.AssignReport.Id;
			item.ProductBomId = tmpSupplyInfo.ProductBomId;
			this.ProductAdviceList.Add(item);
		}

		/// <summary>
		/// Uses the first relation's demand type to choose the purchase source. Lead time comes
		/// from DicItemInfo and stays at its default when the item is missing.
		/// </summary>
		protected virtual void GeneratePurchaseAdvice(SupplyInfo tmpSupplyInfo)
		{
			var relations = this._mrpTemplate.SupplyDemandPool.GetRelationBySupplyId(tmpSupplyInfo.GetKey());
			CYVIVO.Items.ItemProductLeadDay itemProductLeadDay = null;
			this._mrpTemplate.DicItemInfo.TryGetValue(tmpSupplyInfo.ItemId, out itemProductLeadDay);
			var baseRel = relations.First();
			PurchaseAdvice item = new PurchaseAdvice();
			item.Id = this.SaveIdHelper.GetNewId<PurchaseAdvice>();
			item.ProjectType = this._mrpTemplate.MrpAssignProject.ProjectType;
			item.Code = tmpSupplyInfo.SourceOrder;
			switch (baseRel.Demand.DemandType)
			{
				case DemandSourceType.SaleOrder:
				case DemandSourceType.ProductOrder:
				case DemandSourceType.ProductAdvice:
					item.PurchaseSource = PurchaseSource.SalesOrder;
					break;
				case DemandSourceType.ProductPlan:
				case DemandSourceType.ProductSchedule:
					item.PurchaseSource = PurchaseSource.MPS;
					break;
				case DemandSourceType.StockPlan:
				case DemandSourceType.MinStock:
					item.PurchaseSource = PurchaseSource.Replenishment;
					break;
				default:
					item.PurchaseSource = PurchaseSource.SalesOrder;
					break;
			}
			item.CreateType = CreateType.SysCreate;
			item.ItemId = tmpSupplyInfo.ItemId;
			item.ItemExtProp = tmpSupplyInfo.ItemExtProp;
			item.ItemExtPropName = tmpSupplyInfo.ItemExtPropName;
			item.DemandQty = tmpSupplyInfo.AvailableQty;
			if (itemProductLeadDay != null)
				item.PurchaseLeadTime = itemProductLeadDay.PurchaseLeadTime.GetValueOrDefault();
			item.ProposedArrivalDate = tmpSupplyInfo.SupplyDate;
			// If ordering by lead time would have to start in the past, arrival is moved to today
			// plus the lead time. With a 5-day lead and arrival in 3 days, arrival becomes today
			// plus 5.
			var purchaseDate = item.ProposedArrivalDate.Date.AddDays(-1 * item.PurchaseLeadTime);
			if (purchaseDate < DateTime.Now)
			{
				item.ProposedArrivalDate = DateTime.Now.Date.AddDays(item.PurchaseLeadTime);
			}
			List<string> saleNos = new List<string>();
			// Sale codes from every relation are split on commas and deduplicated, and so are the
			// served demands' order codes below.
			relations.ForEach(rel =>
			{
				if (rel.Demand.SaleCode.IsNotEmpty())
				{
					saleNos.AddRange(rel.Demand.SaleCode.Split(','));
				}
			});

			item.SaleOrder = string.Join(",", saleNos.Distinct());
			item.ProductOrderCode = string.Join(",", relations.Select(p => p.Demand.OrderCode).Distinct());
			item.ReportId = this.AssignReport.Id;
			this.PurchaseAdviceList.Add(item);
		}

		/// <summary>
		/// Keeps the first id for a key; later values for the same key are ignored.
		/// </summary>
		protected virtual void SetDicId(Dictionary<string, double> dicId, string key, double value)
		{
			if (!dicId.ContainsKey(key))
			{
				dicId.Add(key, value);
			}

		}

		/// <summary>
		/// Returns 0 for an unknown key, so unmatched references are stored as 0.
		/// </summary>
		protected virtual double GetDicId(Dictionary<string, double> dicId, string key)
		{
			if (dicId.ContainsKey(key))
			{
				return dicId[key];
			}
			return 0;
		}
	}
}
