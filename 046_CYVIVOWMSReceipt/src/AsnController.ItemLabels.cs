/*
 * Builds inventory lot records from advance shipping notice (ASN) detail lines, and creates or
 * refreshes item labels for received serial numbers. CreateItemLabelByAsnDtl acts only when the
 * ASN's warehouse belongs to a named warehouse category. It then passes the detail's serial-number
 * rows that are not yet grounding-confirmed to CreateItemLabelByAsnSns. That method loads item
 * data, stock data, packing labels and existing item labels in batches, fills one label per serial
 * number, and saves them all together. InsertLotByOnhandInit only builds and returns a Lot object;
 * nothing in it persists that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages.Packages;
using CYVIVO.Core.Enums;


namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 事务订单标签包装方法
    /// </summary>
    public partial class AsnController : DomainController, IAsnService
    {

        /// <summary>
        /// 收货生成标签（创建Lot）
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <returns></returns>
        private CYVIVO.Inventory.Commom.Lot InsertLotByOnhandInit(WMS.Receipt.Asn asn, AsnDetail asnDetail)
        {
            CYVIVO.Inventory.Commom.Lot onhandLot = new CYVIVO.Inventory.Commom.Lot();
            onhandLot.Code = asnDetail.Lot;
            // The lot quantity is the expected quantity on the detail, not a received quantity.
            onhandLot.Qty = asnDetail.ExpectQty;
            onhandLot.ItemId = asnDetail.ItemId;
            onhandLot.ItemExtPropName = asnDetail.ItemExtPropName;
            onhandLot.LotAtt01 = asnDetail.LotAtt01;
            onhandLot.LotAtt02 = asnDetail.LotAtt02;
            // LotAtt03 is filled from the detail's CollectDate, not from a LotAtt03 field like its
            // neighbours.
            onhandLot.LotAtt03 = asnDetail.CollectDate;
            onhandLot.LotAtt04 = asnDetail.LotAtt04;
            onhandLot.LotAtt05 = asnDetail.LotAtt05;
            onhandLot.LotAtt06 = asnDetail.LotAtt06;
            onhandLot.LotAtt07 = asnDetail.LotAtt07;
            onhandLot.LotAtt08 = asnDetail.LotAtt08;
            onhandLot.LotAtt09 = asnDetail.LotAtt09;
            onhandLot.LotAtt10 = asnDetail.LotAtt10;
            onhandLot.LotAtt11 = asnDetail.LotAtt11;
            onhandLot.LotAtt12 = asnDetail.LotAtt12;
            onhandLot.AsnDetailId = asnDetail.Id;
            onhandLot.ItemExtProp = asnDetail.ItemExtProp;
            // The shipper code becomes the storer code only when the ASN has a shipper and the
            // detail is not flagged as a return to its source lot; a null flag counts as false.
            // With ShipperId set and the flag null, the shipper code is used; with the flag true,
            // the storer code is an empty string.
            if (asn.ShipperId != null && ((asnDetail.IsReturnSourceLot ?? false) == false))
            {
                onhandLot.StorerCode = asn.Shipper.Code;
            }
            else
            {
                onhandLot.StorerCode = "";
            }
            onhandLot.SupplierId = asn.SupplierId;
            onhandLot.AsnNo = asn.No;

            return onhandLot;
        }

        /// <summary>
        /// 收货完成后按行生成条码
        /// </summary>
        /// <param name="dtl">单行</param>
        /// <param name="storageLocationId">仓位</param>
        public virtual void CreateItemLabelByAsnDtl(AsnDetail dtl, double? storageLocationId)
        {
            var asn = dtl.Asn;
            var warehouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            // The first two filter arguments are null, so warehouses are selected by category name
            // alone.
            var warehouseList = warehouseController.GetWarehouseByCategoryName(null, null, "线边仓");
            var warehouseIds = warehouseList.Select(p => p.Id).ToList();
            // ASNs in any other warehouse get no labels from this call.
            if (warehouseIds.Contains(asn.WarehouseId))
            {
                // Only serial-number rows of this detail whose GroudingConfirm is false are
                // labelled.
                var snList = Query<AsnSn>().Where(p => p.AsnDetailId == dtl.Id && !p.GroudingConfirm).ToList();
                CreateItemLabelByAsnSns(snList, storageLocationId);
            }
        }

        /// <summary>
        /// 收货完成批量生成标签
        /// </summary>
        /// <param name="snList"></param>
        /// <param name="storageLocationId"></param>
        public virtual void CreateItemLabelByAsnSns(EntityList<AsnSn> snList, double? storageLocationId)
        {
            // An empty list does nothing and saves nothing.
            if (snList.Count() > 0)
            {
                EntityList<Packages.ItemLabels.ItemLabel> result = new EntityList<Packages.ItemLabels.ItemLabel>();
                // The first WIP resource without a workshop supplies the factory for every label
                // built below.
                var wipResource = Query<Resources.WipResources.WipResource>().Where(p => p.WorkShopId == null).FirstOrDefault();

                //物料详情
                var itemIds = snList.Select(p => p.ItemId).Distinct().ToList();
                var items = AppRuntime.Service.Resolve<Items.ItemController>().GetItemList(itemIds);

                //物料存储数据
                var itemExtList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds);

                //包装编码集合
                var labelNoList = snList.Select(t => t.SN).ToList();

                //添加条码的详情信息
                EntityList<PackingLabelEx> labelInfos = new EntityList<PackingLabelEx>();
                //已生成的标签
                EntityList<Packages.ItemLabels.ItemLabel> labels = new EntityList<Packages.ItemLabels.ItemLabel>();


                //截取1000条进行查询处理
                DataProcessEx.SplitDataExecute(labelNoList, noList =>
                {
                    //系统标签信息
                    labelInfos.AddRange(Query<PackingLabelEx>(t => noList.Contains(t.No)).Select(t => new { t.Id, t.No, t.Lot, t.ProductBatch, t.CollectTime }).ToList());

                    // Serial numbers are processed in slices of at most 1000. Each slice collects
                    // the matching packing labels and any item labels already stored under those
                    // numbers, so existing labels are updated rather than duplicated.
                    var tmpLabelList = Query<Packages.ItemLabels.ItemLabel>(t => noList.Contains(t.Label)).ToList();

                    labels.AddRange(tmpLabelList);
                }, 1000);

                // ToDictionary throws ArgumentException if two stored labels share the same Label
                // value.
                var labelDictionarys = labels.ToDictionary(p => p.Label);
                // The warehouse and ASN number for every label come from the first serial number's
                // ASN.
                var dtlAsn = snList[0].Asn;
                foreach (var dtl in snList)
                {
                    // These lookups scan the loaded lists; any of them may yield null, which the
                    // null-conditional accesses below tolerate.
                    var bom = items.FirstOrDefault(t => t.Id == dtl.ItemId);
                    var itemExt = itemExtList.FirstOrDefault(t => t.ItemId == dtl.ItemId);
                    var labelInfo = labelInfos.FirstOrDefault(t => t.No == dtl.SN);


                    Packages.ItemLabels.ItemLabel barCode;
                    // A stored label with this serial number is reused and overwritten; otherwise
                    // a new label is created.
                    if (!labelDictionarys.TryGetValue(dtl.SN, out barCode))
                    {
                        barCode = new Packages.ItemLabels.ItemLabel();
                    }

                    barCode.Label = dtl.SN;
                    barCode.ItemId = dtl.ItemId;
                    barCode.ItemSourceType = bom?.ItemSourceType;
                    // When no item is found, the type falls back to ItemType.Code.
                    barCode.ItemType = (Items.ItemType?)bom?.Type ?? Items.ItemType.Code;
                    // Status is reset to Created even on reused labels.
                    barCode.LabelStatus = Packages.ItemLabels.LabelStatus.Created;
                    //暂时取发货单行的数量
                    barCode.Qty = dtl.Qty;
                    // Remaining quantity starts equal to the full quantity; an SN with Qty 5 gives
                    // Qty 5 and RemainQty 5.
                    barCode.RemainQty = dtl.Qty;
                    barCode.SourceType = 0;
                    barCode.Specification = bom?.SpecificationModel;
                    barCode.UnitId = bom?.UnitId;
                    barCode.FactoryId = wipResource.FactoryId;
                    barCode.WarehouseId = dtlAsn?.WarehouseId;
                    barCode.StorageLocationId = storageLocationId;
                    barCode.IsQualified = true;
                    //来自条码的字段
                    barCode.Lot = labelInfo?.Lot;
                    barCode.ReceiveDate = labelInfo?.CollectTime;
                    barCode.AsnNo = dtlAsn.No;
                    barCode.IsSerialNumber = itemExt?.IsSerialNumber;
                    barCode.ItemExtPropName = dtl.ItemExtPropName;
                    barCode.ItemExtProp = dtl.ItemExtPropName;
                    barCode.ProductBatch = labelInfo?.ProductBatch;
                    barCode.PackingLabelId = labelInfo?.Id;
                    result.Add(barCode);
                }
                // New and reused labels are saved together in a single call.
                RepositoryFactory.Save(result);
            }
        }
    }
}
