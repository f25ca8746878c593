using IronPython.Runtime.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Defaults;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Forms;
using CYVIVO.Core.I18n;
using CYVIVO.Core.Labels;
using CYVIVO.Core.Models;
using CYVIVO.DataSync;
using CYVIVO.DataSync.Commons;
using CYVIVO.Domain;
using CYVIVO.Domain.EntityInterfaces;
using CYVIVO.Domain.Exceptions;
using CYVIVO.Domain.UnitOfWork;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Equipments.Equipments;
using CYVIVO.FeiShu.Trancefer.FeiShuApi;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Controllers;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TaskV2;
using CYVIVO.Inventory.TaskV2.Controllers;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LES.Bases;
using CYVIVO.MES;
using CYVIVO.MES.Tasks;
using CYVIVO.MES.TaskView;
using CYVIVO.Message.Controller;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.QMS;
using CYVIVO.QMS.QMSBase.CheckProjects.ControllerExt;
using CYVIVO.Resources.WipResources;
using CYVIVO.Rule;
using CYVIVO.Rule.Controller;
using CYVIVO.TransferO.LogModels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Box.Models;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Outbound.Models;
using CYVIVO.WMS.Outbound.Transaction;
using CYVIVO.WMS.PO.Models;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Load;
using CYVIVO.WMS.Receipt.Load.Models;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Receipt.Shortage;
using CYVIVO.WMS.Receipt.Trans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货单领域服务接口
    /// </summary>
    public partial class AsnController : DomainController, CYVIVO.EventMessages.WMS.Receipt.IAsnService
    {
        #region 创建地面入库单
        /// <summary>
        /// 创建地面入库单
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> CreateGroundingAsn(List<AsnGroundingData> datas)
        {
            // Item and location ids are collected from every line of every entry so that lookups
            // below need one query each instead of one per line.
            List<double> itemIdList = new List<double>();
            List<double> locIds = new List<double>();
            datas.ForEach(p =>
            {
                itemIdList.AddRange(p.DtlDatas.Select(q => q.ItemId).Distinct().ToList());
                locIds.AddRange(p.DtlDatas.Select(q=>q.LocationId).Distinct().ToList());
            });
            itemIdList = itemIdList.Distinct().ToList();

            // Items, stock settings, default package rules, rule details and locations are loaded
            // once here; all per-line checks in CreateAsnList read these in-memory lists.
            var itemList = Service.Resolve<ItemController>().GetItemList(itemIdList);
            var itemStockList = Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(itemIdList);
            var itemPkgRuleList = Service.Resolve<CYVIVO.Packages.PackageController>().GetDefaultItemPackageRuleByItemIds(itemIdList, true);
            var itemPkgRuleDtlList = Service.Resolve<CYVIVO.Packages.PackageController>().GetItemPackageRuleDetailList(itemPkgRuleList.Select(p => p.Id).Distinct().ToList());
            var locationList = Service.Resolve<WarehouseController>().GetStorageLocations(locIds.Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());

            // Orders, lots, labels and stock are saved and posted inside this call, so item labels
            // below are created only after a successful run.
            var asnList = CreateAsnList(datas, itemList, itemStockList, itemPkgRuleList, itemPkgRuleDtlList, locationList);

            // Only lines whose location belongs to a warehouse of category "W08" get item labels.
            var warehouseList = locationList.Where(t=>t.Warehouse.Category == "W08");
            if (warehouseList.Any())
            {
                var storageLocaltionIds = warehouseList.Select(t => t.Id);
                // This is a deferred query, so it is re-run each time nos, lotCodes and the loop
                // below enumerate it.
                var allDetail = datas.SelectMany(t => t.DtlDatas).Where(t => storageLocaltionIds.Contains(t.LocationId));
                var nos = allDetail.Select(t => t.Sn);
                var labelList = Query<PackingLabelEx>().Where(t => nos.Contains(t.No)).Select(t => new { t.Id, t.No }).ToList();
                var itemLabs = new EntityList<ItemLabel>();
                // The factory for every label comes from the first WipResource without a workshop;
                // the query must return one, or reading FactoryId throws.
                var kob = Query<WipResource>().Where(p => p.WorkShopId == null).FirstOrDefault();
                var lotCodes = allDetail.Select(p => p.LotCode).Distinct().ToList();
                var lotDic = Service.Resolve<LotController>().GetLotLotAtt03Dic(lotCodes);
                foreach (var dtl in allDetail)
                {
                    var item = itemList.FirstOrDefault(t => t.Id == dtl.ItemId);
                    // The order is matched by the warehouse of the entry that holds this line, so
                    // when two entries share a warehouse, the first order's number is used.
                    var ayn = asnList.First(t => t.WarehouseId == datas.First(x => x.DtlDatas.Contains(dtl)).WarehouseId);
                    var stock = itemStockList.FirstOrDefault(t => t.ItemId == dtl.ItemId);
                    var itemLabel = new ItemLabel
                    {
                        Label = dtl.Sn,
                        ItemId = dtl.ItemId,
                        ItemSourceType = item?.ItemSourceType,
                        ItemType = item != null ? item.Type : ItemType.Physical,
                        LabelStatus = LabelStatus.Received,
                        Qty = dtl.Qty,
                        RemainQty = dtl.Qty,
                        SourceType = LabelSource.OriginCreate,
                        Specification = item?.SpecificationModel,
                        UnitId = item?.UnitId,
                        FactoryId = kob.FactoryId,
                        WarehouseId = locationList.FirstOrDefault(t => t.Id == dtl.LocationId)?.WarehouseId,
                        StorageLocationId = dtl.LocationId,
                        IsQualified = true,
                        Lot = dtl.LotCode,
                        AsnNo = ayn.No,
                        IsSerialNumber = stock?.IsSerialNumber,
                        ItemExtPropName = dtl.ItemExtPropName,
                        ItemExtProp = dtl.ItemExtProp,
                        ProductBatch = dtl.ProductBatch,
                        PackingLabelId = labelList.FirstOrDefault(t => t.No == dtl.Sn)?.Id,
                        ReceiveDate = labelList.FirstOrDefault(t => t.No == dtl.Sn)?.CollectTime
                    };
                    // A lot's LotAtt03 takes precedence over the packing label's CollectTime as
                    // the receive date.
                    if (lotDic.TryGetValue(dtl.LotCode, out var lotData))
                    {
                        itemLabel.ReceiveDate = lotData.LotAtt03;
                    }
                    itemLabs.Add(itemLabel);
                }
                RepositoryFactory.Save(itemLabs);
            }
            return asnList;
        }


        private EntityList<Asn> CreateAsnList(List<AsnGroundingData> datas,
            EntityList<Item> itemList, EntityList<CYVIVO.WMS.Common.ItemStockData> itemStockDatas,
            EntityList<ItemPackageRule> itemPkgRuleList, EntityList<ItemPackageRuleDetail> itemPkgRuleDtlList,
            EntityList<StorageLocation> locationList)
        {
            var transReceiptCtl = Service.Resolve<ReceiptTransactionController>();
            var packCtl = Service.Resolve<PackageController>();

            EntityList<Asn> asnList = new EntityList<Asn>();
            // The order type of the first entry applies to all entries, and datas must hold at
            // least one entry.
            var orderType = (OrderType)datas.FirstOrDefault().OrderType;
            var funct = Service.Resolve<TransactionController>().GetFunctionByType(orderType);
            // One number is fetched per entry in a single call; noList[i] belongs to datas[i]. The
            // function's number rule is used when it has one, else the default.
            List<string> noList;
            if (funct != null && funct.NumberRuleId > 0)
            {
                noList = Service.Resolve<AsnService>().GetAsnNo(datas.Count, funct.NumberRuleId);
            }
            else
            {
                noList = Service.Resolve<AsnService>().GetAsnNo(datas.Count);
            }
            

            var reason = "库存初始化创建入库单".L10N();
            EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
            EntityList<Lot> lotList = new EntityList<Lot>();
            EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
            List<InvCollectData> collectDatas = new List<InvCollectData>();
            var lotCodes = datas.SelectMany(p => p.DtlDatas).Select(p => p.LotCode).Distinct().ToList();
            // Grouping by code keeps only the first lot per code, so duplicate codes cannot make
            // ToDictionary throw.
            var lotDic = Service.Resolve<LotController>().GetLot(lotCodes).GroupBy(p => p.Code).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            var packUnitIds = itemPkgRuleDtlList.Select(p => p.PackageUnitId).Distinct().ToList();
            var packageUnitDic = packCtl.GetPackingUnits(packUnitIds).ToDictionary(p => p.Id);
            for (var i = 0; i < datas.Count; i++)
            {
                var data = datas[i];
                Asn asn = new Asn();
                asn.No = noList[i];
                SetAsnData(asn, data, reason);
                asnList.Add(asn);
                // Line numbers restart for each order and begin at "1".
                var dtlIndex = 0;
                data.DtlDatas.ForEach(p =>
                {

                    var item = itemList.FirstOrDefault(q => q.Id == p.ItemId);
                    if (item == null)
                        throw new ValidationException("物料ID:[{0}]不存在".L10nFormat(p.ItemId));

                    // Only the default rule counts, and only its first detail row is used for
                    // packing.
                    var itemPackageRule = itemPkgRuleList.FirstOrDefault(q => q.ItemId == p.ItemId && q.IsDefault);
                    if (itemPackageRule == null)
                        throw new ValidationException("物料未维护物料包装规则".L10N());

                    var itemPkgRuleDtl = itemPkgRuleDtlList.FirstOrDefault(q => q.ItemPackageRuleId == itemPackageRule.Id);
                    if (itemPkgRuleDtl == null)
                        throw new ValidationException("物料未维护物料包装规则明细".L10N());
                    var targetLoc = locationList.FirstOrDefault(q => q.Id == p.LocationId);
                    if (targetLoc == null)
                        throw new ValidationException("库位ID:[{0}]不存在".L10nFormat(p.LocationId));

                    AsnDetail asnDetail = new AsnDetail();
                    // The id is generated before saving because the AsnSn below stores it as its
                    // foreign key.
                    asnDetail.GenerateId();
                    asnDetail.LineNo = (++dtlIndex).ToString();
                    SetAsnDetailDatas(asn, asnDetail, data, p, item, targetLoc, itemPackageRule, itemPkgRuleDtl);
                    asn.AsnDetailList.Add(asnDetail);

                    //addAsnSn
                    AsnSn dptSplit = new AsnSn();
                    dptSplit.AsnDetailId = asnDetail.Id;
                    dptSplit.AsnId = asn.Id;
                    dptSplit.ItemId = p.ItemId;
                    dptSplit.LineNo = asnDetail.LineNo;
                    dptSplit.Qty = p.Qty;
                    dptSplit.SN = p.Sn;
                    dptSplit.SourceType = SourceType.OriginCreate;
                    dptSplit.ItemExtPropName = p.ItemExtPropName;
                    dptSplit.InspectionResult = AsnSnInspectionResult.Pass;
                    asnSns.Add(dptSplit);

                    // A missing lot is created once and added to lotDic, so later lines with the
                    // same lot code in any entry reuse it instead of inserting a duplicate.
                    if (!lotDic.TryGetValue(asnDetail.Lot, out Lot lotEntity))
                    {
                        lotEntity = InsertLotByOnhandInit(asn, asnDetail);
                        lotList.Add(lotEntity);
                        lotDic.Add(asnDetail.Lot, lotEntity);
                    }

                    var stock = itemStockDatas.FirstOrDefault(q => q.ItemId == p.ItemId);
                    // packUnit stays null when the rule's package unit is not found.
                    packageUnitDic.TryGetValue(itemPkgRuleDtl.PackageUnitId, out PackingUnit packUnit);
                    // The label's serial rows are appended to labelSns by this call.
                    labels.Add(AddPackLabelByOnhandInit(asn, asnDetail, p, stock, packUnit, labelSns));

                    //addInventory
                    var baseTransactionData = transReceiptCtl.CreateTransactionData(asn, asnDetail);
                    // The receipt transaction type is overridden so the posting counts as stock
                    // initialisation.
                    baseTransactionData.TransactionType = TransactionType.OnhandInit;
                    var stockTrans = new StockTrans
                    {
                        ToLocationId = asnDetail.ReceiveStorageLocationId,
                        ToLpn = asnDetail.Lpn,
                        Qty = asnDetail.ActualQty.Value,
                        ToOnhandState = CYVIVO.Inventory.Onhands.OnhandState.InStock
                    };
                    var inbCollectData = new InvCollectData
                    {
                        item = asnDetail.Item,
                        lot = lotEntity,
                        stockTrans = stockTrans,
                        baseTransactionData = baseTransactionData,
                        isReceive = true,
                        BusinessType = CYVIVO.Inventory.Commom.BusinessType.ReceiveOrder,
                        ItemExtProp = asnDetail.ItemExtProp,
                        ItemExtPropName = asnDetail.ItemExtPropName
                    };
                    collectDatas.Add(inbCollectData);

                });
            }
            // Order matters: orders, serials, lots and labels are stored before the inventory
            // transaction that refers to them. A ValidationException from any line is thrown
            // before this point, so nothing is saved for the whole batch.
            RepositoryFactory.Save(asnList);
            Service.Resolve<CommonController>().BatchInsertSave(asnSns);
            Service.Resolve<CommonController>().BatchInsertSave(lotList);
            Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels, OperateType.Receive, null);
            Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(labelSns);
            UpdatePackingLabelByRootId(labels);
            // The transaction is skipped when no lines were collected.
            if (collectDatas.Count > 0)
                transReceiptCtl.InvTransaction(collectDatas);
            return asnList;
        }
        #endregion
    }
}
