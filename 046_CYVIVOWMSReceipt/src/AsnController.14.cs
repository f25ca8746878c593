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
using CYVIVO.Papers;
using CYVIVO.Core.Enums;


namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 事务订单标签包装方法
    /// </summary>
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// 更新收货产生的条码
        /// </summary>
        /// <param name="labels"></param>
        public virtual void UpdatePackingLabelByRootId( EntityList<PackingLabelEx> labels)
        {
            //先SN分组去重
            //原始列表
            var originalLabels = labels.GroupBy(p=>p.No).ToDictionary(x=>x.Key,x=>x.FirstOrDefault());
            //SN的字典
            var noDic = labels.GroupBy(p=>p.No).ToDictionary(x=>x.Key, x => x.FirstOrDefault());
            //PackingLabelExService
            var exService = AppRuntime.Service.Resolve<PackingLabelExService>();
            //有包装的包装号去重
            var packgeDic = labels.Where(p => p.PackageNo != "").Select(p => p.PackageNo).Distinct().ToList();
            foreach (var packageNo in packgeDic)
            {
                PackingLabelEx packingLabelEx;
                // Only packages whose number is also the No of a label in this batch get linked;
                // labels of any other package keep their own RootId.
                if (noDic.TryGetValue(packageNo, out packingLabelEx))
                {
                    //相同包装的sn编号
                    var currentPackageLabelSn = labels.Where(p => p.PackageNo == packageNo).Select(p => p.No).Distinct().ToDictionary(x => x, x => x);
                    //当前标签的Sn编号
                    var noLabels = originalLabels.Where(p => currentPackageLabelSn.ContainsKey(p.Key)).Select(p => p.Value);
                    //当前标签的Id
                    var labelIds = noLabels.Select(p => p.Id).ToList();
                    // 处理根节点标记
                    exService.UpdatePackingLabels(labelIds,
                        query =>
                        {
                            query.Set(p => p.PackageNo, packageNo);
                        }, OperateType.Create);
                    // PackageNo is written before RootId, and both use the same id list, so every
                    // label gathered for the package ends with that package and root.
                    exService.UpdatePackingLabelByRootId(labelIds, packingLabelEx.RootId);
                }
            }
        }

        /// <summary>
        /// 组装Asn数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="data"></param>
        /// <param name="remark"></param>
        private void SetAsnData(Asn asn, Models.AsnGroundingData data, string remark)
        {
            // The id must exist before lines are built, because SetAsnDetailDatas copies asn.Id
            // into each line.
            asn.GenerateId();
            asn.OrderType = (Core.Enums.OrderType)data.OrderType;
            asn.TransactionId = data.TransactionId;
            asn.DeliveryDate = DateTime.Now;
            asn.Connecter = string.Empty;
            asn.Remark = remark;
            asn.AsnSource = AsnSource.Init;
            // The notice is born grounding, released and delivered, since it records stock already
            // on hand.
            asn.AsnState = AsnState.Grounding;
            asn.WarehouseId = data.WarehouseId;
            asn.PrepareState = GoodsPrepareState.Delivered;
            // Serial numbers made from this notice copy ProjectNo and TaskNo, so they carry "*".
            asn.ProjectNo = "*";
            asn.TaskNo = "*";
            asn.IsRelease = true;
            asn.ReleaserId = CYVIVO.AppRuntime.IdentityId;
            asn.ReleaseDate = DateTime.Now;
            asn.IsEnableDelivery = false;
            asn.IsDelivery = false;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
        }

        /// <summary>
        /// 组装送货单行数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="data"></param>
        /// <param name="p"></param>
        /// <param name="item"></param>
        /// <param name="loc"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="itemPackageRuleDetail"></param>
        private void SetAsnDetailDatas(Asn asn, AsnDetail asnDetail, Models.AsnGroundingData data, Models.AsnGroundingDtlData p, Items.Item item, Warehouses.StorageLocation loc, Packages.ItemPackageRule itemPackageRule, Packages.ItemPackageRuleDetail itemPackageRuleDetail)
        {
            asnDetail.ExpectQty = p.Qty;
            // A missing item volume or weight counts as zero; for example 12 units of volume 0.5
            // give 6.
            asnDetail.Volume = asnDetail.ExpectQty * (item.Volume ?? 0);
            asnDetail.Weight = asnDetail.ExpectQty * (item.Weight ?? 0);
            asnDetail.OrderNo = data.GenerateLotNo;
            asnDetail.AsnState = AsnState.Grounding;
            asnDetail.ReceiveStorageLocationId = loc.Id;
            asnDetail.ReceiveStorageLocation = loc;
            asnDetail.CollectById = CYVIVO.AppRuntime.IdentityId;
            asnDetail.CollectDate = DateTime.Now;
            asnDetail.ItemPackageRuleId = itemPackageRule.Id;
            asnDetail.ItemPackageRule = itemPackageRule;
            asnDetail.ItemId = p.ItemId;
            asnDetail.ItemExtProp = p.ItemExtProp;
            asnDetail.ItemExtPropName = p.ItemExtPropName;
            asnDetail.Item = item;
            asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
            asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
            // Needs asn.Id already generated, and item, loc and both package rule objects
            // non-null, as they are read without checks.
            asnDetail.AsnId = asn.Id;
            asnDetail.Asn = asn;
            asnDetail.Lot = p.LotCode;
            // Expected, actual, qualified and grounding quantities all equal the input quantity,
            // with nothing unqualified or ungrounded, so the line reads as fully received and
            // passed.
            asnDetail.ActualQty = p.Qty;
            asnDetail.QuaInspectionState = WMS.Inspections.QuaInspectionState.InspectCompleted;
            asnDetail.InspectionResult = CYVIVO.Common.InspectionResult.Qualified;
            asnDetail.QualifiedQty = p.Qty;
            asnDetail.UnQualifiedQty = decimal.Zero;
            asnDetail.GroundingQty = p.Qty;
            asnDetail.UnGroundingQty = 0;
            asnDetail.LotAtt04 = p.ProductBatch;
        }

        /// <summary>
        /// 收货生成标签（创建Lot）
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <returns></returns>
        private Inventory.Commom.Lot InsertLotByOnhandInit(WMS.Receipt.Asn asn, AsnDetail asnDetail)
        {
            Inventory.Commom.Lot onhandLot = new Inventory.Commom.Lot();
            onhandLot.Code = asnDetail.Lot;
            onhandLot.Qty = asnDetail.ExpectQty;
            onhandLot.ItemId = asnDetail.ItemId;
            onhandLot.ItemExtPropName = asnDetail.ItemExtPropName;
            onhandLot.LotAtt01 = asnDetail.LotAtt01;
            onhandLot.LotAtt02 = asnDetail.LotAtt02;
            // LotAtt03 takes the collect date, not the line's LotAtt03.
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
            // The storer code is kept only when a shipper is set and the line is not a
            // return-source lot; a null IsReturnSourceLot counts as false. asn.Shipper must be
            // loaded when ShipperId is set.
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

            // The lot is only built here; nothing is saved.
            return onhandLot;
        }

        /// <summary>
        /// 初始化库存的时候生成条码标签
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="data"></param>
        /// <param name="itemStockData"></param>
        /// <param name="packageUnit"></param>
        /// <param name="labelSns"></param>
        /// <returns></returns>
        private PackingLabelEx AddPackLabelByOnhandInit(WMS.Receipt.Asn asn, AsnDetail asnDetail
            , Models.AsnGroundingDtlData data, ItemStockData itemStockData, Packages.Packages.PackingUnit packageUnit, EntityList<PackingLabelSn> labelSns)
        {
            PackingLabelEx packingLabel = new PackingLabelEx();
            packingLabel.GenerateId();

            // Each new label starts as its own root; UpdatePackingLabelByRootId later points every
            // label in a package at the package label's RootId.
            packingLabel.RootId = packingLabel.Id;
            packingLabel.No = data.Sn;
            packingLabel.Qty = data.Qty;

            packingLabel.PackageNo = data.PackageNo;
            packingLabel.Lot = asnDetail.Lot;
            packingLabel.ProductionDate = asnDetail.LotAtt01;
            packingLabel.InvalidDate = asnDetail.LotAtt02;
            packingLabel.ProductBatch = asnDetail.LotAtt04;
            packingLabel.AsnNo = asn.No;
            packingLabel.OrderNo = asnDetail.OrderNo;
            packingLabel.GenerateDate = DateTime.Now;
            packingLabel.IsPrinted = false;
            packingLabel.PrintTimes = 0;
            packingLabel.IsScrapped = false;
            packingLabel.PrintDate = null;
            packingLabel.SourceType = "ASN";
            packingLabel.SourceData = asnDetail.LineNo;
            packingLabel.SourceId = asnDetail.Id;
            packingLabel.CollectTime = asnDetail.CollectDate;
            packingLabel.AsnCreateTime = asnDetail.CreateDate;
            packingLabel.Remarks = asnDetail.Remark;
            packingLabel.ItemId = asnDetail.ItemId;
            packingLabel.ItemExtProp = asnDetail.ItemExtProp;
            packingLabel.ItemExtPropName = asnDetail.ItemExtPropName;
            packingLabel.SupplierId = asn.SupplierId;
            packingLabel.CustomerId = asn.CustomerId;
            packingLabel.ItemPackageRuleId = asnDetail.ItemPackageRuleId;
            packingLabel.PackingTypeId = packageUnit.Id;

            // Overrides the ProductBatch set from LotAtt04 above; this later value wins.
            packingLabel.ProductBatch = data.ProductBatch;
            packingLabel.IsCollect = true;
            //原材料需要转换为采购单位，原条码信息为材料基本单位
            if (asnDetail.PurchaseOrderDetailId != null && asnDetail.ConvertFigre > 0)
            {
                packingLabel.PurchaseUnit = asnDetail.PurchaseUnit;
                // Base-unit quantity converted to purchase units, kept to 5 decimals; for example
                // Qty 10 with ConvertFigre 3 gives 3.33333. The check above keeps the divisor
                // above zero.
                packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDetail.ConvertFigre, 5);
            }
            //序列号
            if (itemStockData?.IsSerialNumber == true)
            {
                PackingLabelSn labelSn = new PackingLabelSn();
                labelSn.Sn = data.Sn;
                labelSn.PackingLabelId = packingLabel.Id;
                labelSn.ItemId = data.ItemId;
                labelSn.SNState = SNState.Received;
                labelSn.WarehouseId = asn.WarehouseId;
                labelSn.ProjectNo = asn.ProjectNo;
                labelSn.TaskNo = asn.TaskNo;
                labelSn.ItemExtProp = asnDetail.ItemExtProp;
                labelSn.ItemExtPropName = asnDetail.ItemExtPropName;
                labelSn.StorerCode = asn.ShipperCode;
                labelSn.OnhandState = OnhandState.QuaOk;

                packingLabel.IsSequence = true;

                // Only physical serial mode records the location and the "*" LPN; other modes
                // leave them unset.
                if (itemStockData.SerialModel == SerialModel.Physical)
                {
                    labelSn.StorageLocationId = asnDetail.ReceiveStorageLocationId;
                    //LPN标识为*
                    labelSn.Lpn = "*";

                }

                // The serial record is added to the caller's list; it relies on the label id
                // generated first.
                labelSns.Add(labelSn);
            }
            return packingLabel;
        }

        /// <summary>
        /// 收货完成后按行生成条码
        /// </summary>
        /// <param name="dtl">单行</param>
        /// <param name="storageLocationId">仓位</param>
        public virtual void CreateItemLabelByAsnDtl(AsnDetail dtl, double? storageLocationId)
        {
            var asn = dtl.Asn;
            var warehouseController = AppRuntime.Service.Resolve<Warehouses.WarehouseController>();
            var warehouseList = warehouseController.GetWarehouseByCategoryName(null, null, "线边仓");
            var warehouseIds = warehouseList.Select(p => p.Id).ToList();
            // Item labels are made only for notices whose warehouse is in the line-side category;
            // other warehouses get nothing.
            if (warehouseIds.Contains(asn.WarehouseId))
            {
                // SNs already confirmed as grounded are left out, so a repeated call only handles
                // the rest.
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
            // An empty list saves nothing.
            if (snList.Count() > 0)
            {
                EntityList<Packages.ItemLabels.ItemLabel> result = new EntityList<Packages.ItemLabels.ItemLabel>();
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
                Core.Common.DataProcessEx.SplitDataExecute(labelNoList, noList =>
                {
                    //系统标签信息
                    labelInfos.AddRange(Query<PackingLabelEx>(t => noList.Contains(t.No)).Select(t => new { t.Id, t.No, t.Lot, t.ProductBatch, t.CollectTime }).ToList());

                    var tmpLabelList = Query<Packages.ItemLabels.ItemLabel>(t => noList.Contains(t.Label)).ToList();

                    labels.AddRange(tmpLabelList);
                }, 1000);

                // An item label already existing for an SN is updated in place instead of
                // duplicated; two stored item labels with the same Label make this throw.
                var labelDictionarys = labels.ToDictionary(p => p.Label);
                // Warehouse and notice number for every item label come from the first SN's
                // notice, so the list is expected to hold SNs of one notice.
                var dtlAsn = snList[0].Asn;
                foreach (var dtl in snList)
                {
                    var bom = items.FirstOrDefault(t => t.Id == dtl.ItemId);
                    var itemExt = itemExtList.FirstOrDefault(t => t.ItemId == dtl.ItemId);
                    // With no matching packing label, lot, receive date, product batch and
                    // PackingLabelId stay null.
                    var labelInfo = labelInfos.FirstOrDefault(t => t.No == dtl.SN);


                    Packages.ItemLabels.ItemLabel barCode;
                    // Reusing a stored label resets its status to Created and its remaining
                    // quantity to the full SN quantity.
                    if (!labelDictionarys.TryGetValue(dtl.SN, out barCode))
                    {
                        barCode = new Packages.ItemLabels.ItemLabel();
                    }

                    barCode.Label = dtl.SN;
                    barCode.ItemId = dtl.ItemId;
                    barCode.ItemSourceType = bom?.ItemSourceType;
                    // An item that is not found gives type Code.
                    barCode.ItemType = (Items.ItemType?)bom?.Type ?? Items.ItemType.Code;
                    barCode.LabelStatus = Packages.ItemLabels.LabelStatus.Created;
                    //暂时取发货单行的数量
                    barCode.Qty = dtl.Qty;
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
                // All created and updated item labels are saved together in one call.
                RepositoryFactory.Save(result);
            }
        }
    }
}
