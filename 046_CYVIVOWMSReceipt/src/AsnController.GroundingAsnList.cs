/*
 * Creates receipt documents for stock initialisation from grounding data, then saves them and
 * posts the matching inventory receipts. CreateAsnList turns each AsnGroundingData into one Asn,
 * and each of its detail rows into an AsnDetail, an AsnSn, a packing label and an InvCollectData.
 * The item, default package rule, rule detail and location for each row come from the lists passed
 * in. Lots are looked up once by code and created only when missing. All saving happens after the
 * loop, and the inventory transaction runs last.
 */
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt
{
	public partial class AsnController : DomainController
	{

		/// <summary>
		/// A missing item, default package rule, rule detail or location stops the whole batch with
		/// a ValidationException before anything is saved.
		/// </summary>
		private EntityList<Asn> CreateAsnList(List<AsnGroundingData> datas, EntityList<Item> itemList,
				EntityList<ItemStockData> itemStockDatas, EntityList<ItemPackageRule> itemPkgRuleList,
				EntityList<ItemPackageRuleDetail> itemPkgRuleDtlList,
				EntityList<StorageLocation> locationList)
		{
			var transReceiptCtl = this.Resolve<ReceiptTransactionController>();
			var packageController = this.Resolve<CYVIVO.Packages.PackageController>();
			//1.创建asn没为空的实体集
			EntityList<Asn> asnList = new EntityList<Asn>();
			// Empty datas makes FirstOrDefault return null and this line throw; every ASN in the
			// batch gets the order type of the first entry.
			var orderType = (OrderType)datas.FirstOrDefault().OrderType;
			Function function = null;
			function = this.Resolve<TransactionController>().GetFunctionByType(orderType);
			List<string> asnNos;
			// A function's own number rule is used only when it has one with a positive id;
			// otherwise the service's default numbering applies.
			if (function != null && function.NumberRuleId > 0)
			{
				// One number is reserved per grounding entry, so asnNos[i] belongs to datas[i].
				asnNos = this.Resolve<AsnService>().GetAsnNo(datas.Count, function.NumberRuleId);
			}
			else
			{
				asnNos = this.Resolve<AsnService>().GetAsnNo(datas.Count);
			}
			//2.根据查询到的信息，批量创建asn单据，将其明细也创建并set上数据
			string descp = "库存初始化创建入库单".L10N();
			EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
			EntityList<CYVIVO.Inventory.Commom.Lot> lotList = new EntityList<CYVIVO.Inventory.Commom.Lot>();
			EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
			EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
			List<InvCollectData> collectDatas = new List<InvCollectData>();
			var lotCodeList = datas.SelectMany(p => p.DtlDatas).Select(p => p.LotCode).Distinct().ToList();//调用LOT规则批量生成LOT对象
			// Grouping by code keeps the first lot when the controller returns duplicates, so
			// ToDictionary cannot fail on a repeated key.
			var lotDic = this.Resolve<LotController>().GetLot(lotCodeList).GroupBy(p => p.Code).ToDictionary(p => p.Key, s => s.FirstOrDefault());

			var packageUnitids = itemPkgRuleDtlList.Select(p => p.PackageUnitId).Distinct().ToList();
			var packageUnitDic = packageController.GetPackingUnits(packageUnitids).ToDictionary(p => p.Id);
			for (int i = 0; i < datas.Count; i++)
			{
				var data = datas[i];
				var asn = new Asn();
				asn.No = asnNos[i];//自动生成入库单号
				SetAsnData(asn, data, descp);
				asnList.Add(asn);
				// The line counter restarts for each ASN, so its details are numbered "1", "2" and
				// so on.
				var j = 0;
				data.DtlDatas.ForEach(p =>
				{
					//根据datas上的信息检索出item
					var item = itemList.FirstOrDefault(q => q.Id == p.ItemId);
					if (item == null) throw new ValidationException("物料ID:[{0}]不存在".L10nFormat(p.ItemId));
					var itemPackageRule = itemPkgRuleList.FirstOrDefault(q => q.ItemId == p.ItemId && q.IsDefault);

					if (itemPackageRule == null) throw new ValidationException("物料未维护物料包装规则".L10N());
					// Only the first detail of the default rule is used; its PackageUnitId later
					// selects the label's packing unit.
					var detail = itemPkgRuleDtlList.FirstOrDefault(q => q.ItemPackageRuleId == itemPackageRule.Id);
					if (detail == null) throw new ValidationException("物料未维护物料包装规则明细".L10N());
					//获取仓库
					var location = locationList.FirstOrDefault(q => q.Id == p.LocationId);
					if (location == null) throw new ValidationException("库位ID:[{0}]不存在".L10nFormat(p.LocationId));
					AsnDetail asndtl = new AsnDetail();
					asndtl.GenerateId();
					asndtl.LineNo = (j + 1).ToString();
					SetAsnDetailDatas(asn, asndtl, data, p, item, location, itemPackageRule, detail);
					asn.AsnDetailList.Add(asndtl);
					j++;
					AsnSn sn = new AsnSn();
					sn.AsnDetailId = asndtl.Id;
					sn.AsnId = asn.Id;
					sn.ItemId = p.ItemId;
					sn.LineNo = asndtl.LineNo;
					sn.Qty = p.Qty;
					sn.SN = p.Sn;
					sn.SourceType = CYVIVO.Inventory.Task.SourceType.Onhand;
					sn.ItemExtPropName = p.ItemExtPropName;
					sn.InspectionResult = AsnSnInspectionResult.Pass;
					asnSns.Add(sn);

					CYVIVO.Inventory.Commom.Lot lotInfo;
					// The lookup key is the detail's Lot, which SetAsnDetailDatas fills in. A new
					// lot is cached at once, so later rows with the same code reuse it.
					if (!lotDic.TryGetValue(asndtl.Lot, out lotInfo))
					{
						lotInfo = InsertLotByOnhandInit(asn, asndtl);
						lotList.Add(lotInfo);
						lotDic.Add(asndtl.Lot, lotInfo);
					}

					// This may be null when the item has no stock data, and it is passed to label
					// creation as it is.
					var itempros = itemStockDatas.FirstOrDefault(q => q.ItemId == p.ItemId);

					//创建容器，以后进来的物料，容器都存在这里
					packageUnitDic.TryGetValue(detail.PackageUnitId, out var packageUnit);
					labels.Add(AddPackLabelByOnhandInit(asn, asndtl, p, itempros, packageUnit, labelSns));
					var tran = transReceiptCtl.CreateTransactionData(asn, asndtl);
					tran.TransactionType = TransactionType.OnhandInit;
					double toLocId = asndtl.ReceiveStorageLocationId;
					// ActualQty must be set by SetAsnDetailDatas, because .Value throws on null;
					// the received stock is booked as qualified.
					var stockTrans = new StockTrans() { ToLocationId = toLocId, ToLpn = asndtl.Lpn, Qty = asndtl.ActualQty.Value, ToOnhandState = OnhandState.Qualified };
					var collectData = new InvCollectData() { item = asndtl.Item, lot = lotInfo, stockTrans = stockTrans, baseTransactionData = tran, isReceive = true, BusinessType = CYVIVO.Inventory.Commom.BusinessType.None, ItemExtProp = asndtl.ItemExtProp, ItemExtPropName = asndtl.ItemExtPropName };
					collectDatas.Add(collectData);
				});
			}
			// ASNs and their details are saved before the serials, which carry the ASN and detail
			// ids.
			RepositoryFactory.Save(asnList);
			this.Resolve<CYVIVO.Core.Common.Controllers.CommonController>().BatchInsertSave<AsnSn>(asnSns, true);
			this.Resolve<CYVIVO.Core.Common.Controllers.CommonController>().BatchInsertSave<CYVIVO.Inventory.Commom.Lot>(lotList, true);
			this.Resolve<PackingLabelExService>().InsertPackingLabels(labels, OperateType.CheckBarcode);
			this.Resolve<PackingLabelSnService>().InsertPackingLabelSns(labelSns);
			// This runs after the labels are inserted, so it works on stored labels.
			UpdatePackingLabelByRootId(labels);
			if (collectDatas.Count > 0) transReceiptCtl.InvTransaction(collectDatas);//创建事务处理数据并以此进行库存增加操作
			return asnList;
		}
	}
}
