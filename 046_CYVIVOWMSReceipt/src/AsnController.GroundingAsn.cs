/*
 * Creates ground receipt ASNs from grounding data in one batch. It gathers item and location ids
 * across all inputs and loads item, stock, default package rule and location data once, then hands
 * everything to CreateAsnList. Then, for detail lines whose location belongs to a warehouse of
 * category W08, it builds one received, qualified ItemLabel per line. Each label is tied to the
 * created ASN for its warehouse, to a packing label with the same number, and to its lot's
 * LotAtt03 as receive date when the lot is found. The labels are saved together and the ASN list
 * is returned.
 */
using IronPython.Runtime.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.QMS;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Models;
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
            // Ids are collected per input and then merged, so the same item or location can appear
            // several times until deduplicated.
            List<double> itemIdList = new List<double>();
            List<double> locIds = new List<double>();
            datas.ForEach(p =>
            {
                itemIdList.AddRange(p.DtlDatas.Select(q => q.ItemId).Distinct().ToList());
                locIds.AddRange(p.DtlDatas.Select(q=>q.LocationId).Distinct().ToList());
            });
            // Example: two inputs that both contain item 5 leave a single 5 here; location ids are
            // deduplicated later, when the locations are loaded.
            itemIdList = itemIdList.Distinct().ToList();

            var itemList = Service.Resolve<ItemController>().GetItemList(itemIdList);
            var itemStockList = Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(itemIdList);
            var itemPkgRuleList = Service.Resolve<CYVIVO.Packages.PackageController>().GetDefaultItemPackageRuleByItemIds(itemIdList, true);
            // Rule details are looked up by the ids of the default rules from the previous call,
            // so the two calls must stay in this order.
            var itemPkgRuleDtlList = Service.Resolve<CYVIVO.Packages.PackageController>().GetItemPackageRuleDetailList(itemPkgRuleList.Select(p => p.Id).Distinct().ToList());
            var locationList = Service.Resolve<WarehouseController>().GetStorageLocations(locIds.Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());

            // The ASNs are built before any label because each label copies its AsnNo from one of
            // them.
            var asnList = CreateAsnList(datas, itemList, itemStockList, itemPkgRuleList, itemPkgRuleDtlList, locationList);

            var warehouseList = locationList.Where(t=>t.Warehouse.Category == "W08");
            if (warehouseList.Any())
            {
                var storageLocaltionIds = warehouseList.Select(t => t.Id);
                // Only detail lines stored in a W08 warehouse location get labels; other lines are
                // left to the ASNs alone.
                var allDetail = datas.SelectMany(t => t.DtlDatas).Where(t => storageLocaltionIds.Contains(t.LocationId));
                var nos = allDetail.Select(t => t.Sn);
                // A single query loads every packing label whose No matches one of the serial
                // numbers, so the loop can match them in memory.
                var labelList = Query<PackingLabelEx>().Where(t => nos.Contains(t.No)).Select(t => new { t.Id, t.No }).ToList();
                var itemLabs = new EntityList<ItemLabel>();
                // The first work resource with no workshop supplies the FactoryId used on every
                // label.
                var kob = Query<WipResource>().Where(p => p.WorkShopId == null).FirstOrDefault();
                var lotCodes = allDetail.Select(p => p.LotCode).Distinct().ToList();
                // Lot data is fetched once for all distinct lot codes and keyed by lot code.
                var lotDic = Service.Resolve<LotController>().GetLotLotAtt03Dic(lotCodes);
                foreach (var dtl in allDetail)
                {
                    var item = itemList.FirstOrDefault(t => t.Id == dtl.ItemId);
                    // The ASN is found through the warehouse id of the input that contains this
                    // detail line, so an ASN with that warehouse is expected to exist.
                    var ayn = asnList.First(t => t.WarehouseId == datas.First(x => x.DtlDatas.Contains(dtl)).WarehouseId);
                    var stock = itemStockList.FirstOrDefault(t => t.ItemId == dtl.ItemId);
                    // When the item is not found, its nullable fields stay null and the type falls
                    // back to Physical.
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
                    // A lot's LotAtt03 value overrides the receive date taken from the packing
                    // label.
                    if (lotDic.TryGetValue(dtl.LotCode, out var lotData))
                    {
                        itemLabel.ReceiveDate = lotData.LotAtt03;
                    }
                    itemLabs.Add(itemLabel);
                }
                // All labels are saved in one call after the loop finishes.
                RepositoryFactory.Save(itemLabs);
            }
            return asnList;
        }


        #endregion
    }
}
