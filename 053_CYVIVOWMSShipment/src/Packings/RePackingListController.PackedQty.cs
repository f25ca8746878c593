/*
 * Reads and updates the repacking state of shipping orders and builds the data a packing scan
 * screen works from. UpdateShippingOrderState rolls the ShippingOrderSn rows of each order up into
 * a repacking state on its SaleOutSO record. GetShippingOrderDtls checks the order state and the
 * customer's repacking rule. It then nets the packed quantities read through
 * GetSoItemLotPackedQtys against each detail line and lot, so only lines still to scan are
 * returned. GetBarcode treats a scanned code as either a box number or a material label, rejects
 * labels already found by GetPackingBarcodeCount, and checks category mixing through
 * ValitationItemMix.
 */
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Core.Labels;
using CYVIVO.CSM;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.Rules;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment.Packings.Datas;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;



namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController, IRePackingListService
    {
        /// <summary>
        /// SaleOutSO rows are matched by Id against the shipping order ids. An order with no
        /// ShippingOrderSn rows lands in none of the three lists, so its SaleOutSO record is left
        /// unchanged.
        /// </summary>
        public virtual void UpdateShippingOrderState(List<double> shippingOrderIds)
        {
            var nos = DB.Query<ShippingOrderSn>().Where(p => shippingOrderIds.Contains(p.ShippingOrderId))
                         .Select(t => new
                         {
                             Is_Delivery_Packing = t.IsDeliveryPacking,
                             Shipping_Order_Id = t.ShippingOrderId
                         }).ToList();


            // These three lists split the grouped orders by how many of their rows are flagged as
            // delivery-packed.
            var packed = new List<double>();
            var packing = new List<double>();
            var nopacking = new List<double>();

            // For example, an order whose rows are flagged true, false, false goes to packing. An
            // order with all rows true goes to packed, and one with all rows false goes to
            // nopacking.
            foreach (var group in nos.GroupBy(t => t.ShippingOrderId))
            {
                //已全部装箱
                if (group.All(t => t.IsDeliveryPacking))
                {
                    packed.Add(group.Key);
                }
                else if (group.Any(t => t.IsDeliveryPacking))
                {
                    packing.Add(group.Key);
                }
                else
                {
                    nopacking.Add(group.Key);
                }
            }
            #region 出库单包装状态
            // Each update runs only when its list has entries. Only fully packed orders also get
            // IsDeliveryPacking set to true; the other two states change only RePackingState.
            if (packed.Count > 0)
                DB.Update<SaleOutSO>()
                    .Set(p => p.IsDeliveryPacking, true)
                    .Set(p => p.RePackingState, RePackingState.RePacked)
                    .Where(p => packed.Contains(p.Id)).Execute();
            if (packing.Count > 0)
                DB.Update<SaleOutSO>()
                    .Set(p => p.RePackingState, RePackingState.RePacking)
                     .Where(p => packing.Contains(p.Id)).Execute();
            if (nopacking.Count > 0)
                DB.Update<SaleOutSO>()
                    .Set(p => p.RePackingState, RePackingState.NoPacking)
                     .Where(p => nopacking.Contains(p.Id)).Execute();

            #endregion
        }
        /// <summary>
        /// 获取分配信息
        /// </summary>
        /// <param name="soSnIds"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignBySns(List<double> soSnIds)
        {
            // The query filters on the ids that SplitContains hands to the callback, not on
            // soSnIds directly.
            return soSnIds.SplitContains((IEnumerable<double> ids) =>
            {
                // Assign rows are joined to ShippingOrderSn rows on both AssignId and
                // ShippingOrderId and kept when the Sn row's Id is among ids. Only the Id column
                // is selected.
                var query = Query<ShippingOrderAssign>()
                    .LeftJoin<ShippingOrderSn>((a, b) => a.AssignId == b.AssignId && a.ShippingOrderId == b.ShippingOrderId)
                      .Where<ShippingOrderSn>((a, b) => ids.Contains(b.Id))
                    .Select(p => p.Id)
                    ;

                return query.ToList();
            });
        }
        public virtual string GetDeliveryRePackingNo()
        {
            var config = ConfigService.GetConfig(new DeliveryRePackingNoConfig(), typeof(DeliveryRePackingList));
            // A missing configuration or number rule stops here with a validation error, before
            // any number is generated.
            if (config == null || config.PackingNoRule == null)
                throw new ValidationException("未找到发货装箱单号生成规则,请检查规则配置".L10N());

            // Requests one segment from the number rule and returns its first entry, or null if
            // the sequence comes back empty.
            return this.Service.Resolve<NumberRuleController>().GenerateSegment(config.PackingNoRuleId.Value, 1).FirstOrDefault();
        }
        /// <summary>
        /// 获取发货装箱单明细
        /// </summary>
        /// <param name="packingIds"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryReItemList> GetDeliveryReItemListByPackingIds(List<double> packingIds)
        {
            return packingIds.SplitContains((IEnumerable<double> ids) =>
            {
                // Item rows are reached through their packing detail and then the packing list, so
                // ids are compared with packing list ids, not detail ids.
                var query = Query<DeliveryReItemList>()
                    .LeftJoin<DeliveryRePackingDetail>((a, b) => a.DeliveryRePackingDetailId == b.Id)
                    .LeftJoin<DeliveryRePackingDetail, DeliveryRePackingList>((c, d) => c.DeliveryRePackingListId == d.Id)
                       .Where<DeliveryRePackingList>((a, d) => ids.Contains(d.Id))
                    ;

                // The detail, its packing list and the list's customer are eager-loaded, so
                // callers can read them from the returned items.
                return query.ToList(null, new EagerLoadOptions()
                                .LoadWith(DeliveryReItemList.DeliveryRePackingDetailProperty)
                                .LoadWith(DeliveryRePackingDetail.DeliveryRePackingListProperty)
                                .LoadWith(DeliveryRePackingList.CustomerProperty)
                                .LoadWithViewProperty());
            });
        }
        /// <summary>
        /// GetBarcode uses this to reject a box number that already exists in RePackingList.
        /// </summary>
        public virtual int GetPackingListCount(string boxNo)
        {
            return Query<RePackingList>().Where(p => p.BoxNo == boxNo).Count();
        }

        /// <summary>
        /// GetBarcode uses this to reject a label whose barcode is already recorded in a packing
        /// detail.
        /// </summary>
        public virtual int GetPackingBarcodeCount(string barcode)
        {
            return Query<RePackingListDetail>().Where(p => p.Barcode == barcode).Count();
        }

        /// <summary>
        /// Returns the summed packed quantity per item for one shipping order number. Items with
        /// nothing packed are absent from the dictionary rather than mapped to zero.
        /// </summary>
        public virtual Dictionary<double, decimal> GetSoPackedQty(string soNo, List<double> itemIds)
        {
            var query = this.Query<RePackingListDetail>();
            // Where, Select and GroupBy are all applied to the same query object, and ToList runs
            // the combined query.
            query.Where(p => p.ShippingOrderNo == soNo && itemIds.Contains(p.ItemId));
            query.Select(p => new
            {
                Item_Id = p.ItemId,
                Qty = p.Qty.SUM()
            });
            query.GroupBy(p => p.ItemId);
            var resultDtls = query.ToList();
            // ItemId is unique after the grouping, so ToDictionary meets no duplicate key.
            var dic = resultDtls.ToDictionary(p => p.ItemId, p => p.Qty);
            return dic;
        }

        /// <summary>
        /// Same filter as GetSoPackedQty but grouped by item and lot code, so it yields one row per
        /// item and lot pair carrying the summed Qty.
        /// </summary>
        public virtual EntityList<RePackingListDetail> GetSoItemLotPackedQtys(string soNo, List<double> itemIds)
        {
            var query = this.Query<RePackingListDetail>();
            query.Where(p => p.ShippingOrderNo == soNo && itemIds.Contains(p.ItemId));
            query.Select(p => new
            {
                Item_Id = p.ItemId,
                Lot_Code = p.LotCode,
                Qty = p.Qty.SUM()
            });
            query.GroupBy(p => new { p.ItemId, p.LotCode });
            var resultDtls = query.ToList();
            return resultDtls;
        }

        /// <summary>
        /// 检索发运单对应的明细数据并汇总同一产品
        /// </summary>
        /// <param name="soNo"></param>
        /// <returns></returns>
        public virtual ShippingOrderDtlData GetShippingOrderDtls(string soNo, int boxType)
        {
            ShippingOrderDtlData result = new ShippingOrderDtlData();
            var dtls = Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soNo);
            // An order number with no detail lines fails here, and the number is included in the
            // message.
            if (!dtls.Any())
                throw new ValidationException("发运单[{0}]明细不存在".L10nFormat(soNo));
            // The order header is read from the first detail's ShippingOrder. Only the
            // confirmed-assigned, part-picked and picked states pass the check that follows.
            var so = dtls.FirstOrDefault().ShippingOrder;
            //确认分配、部份拣货、已拣货
            if (so.OrderState != ShippingOrderState.Assign
                && so.OrderState != ShippingOrderState.PartPicking
                && so.OrderState != ShippingOrderState.Picking)
                throw new ValidationException("发运单号需为状态为确认分配、部份拣货、已拣货".L10N() );

            result.No = so.No;
            result.PackedQty = GetSoPackedCount(so.No);
            result.CustomerId = so.CustomerId;
            result.CustomerName = so.Customer?.Name;
            result.Address = so.Address;
            result.Contacts = so.Contacts;
            result.TransportCompany = so.TransportCompany;

            // boxType is cast to BoxType for the rule lookup. When no rule detail is found,
            // ItemQty, LotQty, MixedType and the category fields keep their defaults.
            var rePackageRuleDetail = this.Service.Resolve<RePackageController>().GetRePackageRuleDetail(result.CustomerId, (BoxType)boxType);
            if (rePackageRuleDetail != null)
            {
                result.ItemQty = rePackageRuleDetail.ItemQty;
                result.LotQty = rePackageRuleDetail.LotQty;
                result.MixedType = rePackageRuleDetail.MixedType;
                // The one-level mixing rule needs a category level, because ValitationItemMix
                // checks scanned items against the nodes under that level.
                if (rePackageRuleDetail.MixedType == MixedType.ByOneLevel && rePackageRuleDetail.ItemCategoryLevelId <= 0)
                {
                    throw new ValidationException("复核装箱规则[{0}]不允许品类混放时，分类层级必须维护".L10nFormat(rePackageRuleDetail.RePacageRuleCode));
                }
                result.ItemCategoryLevelId = rePackageRuleDetail.ItemCategoryLevelId;
                result.ItemCategoryLevelCode = rePackageRuleDetail.ItemCategoryLevelCode;
            }
            var itemids = dtls.Select(p => p.ItemId).Distinct().ToList();
            var packedDtls = GetSoItemLotPackedQtys(soNo, itemids);
            // Both dictionaries hold packed totals that the loop below draws down while it walks
            // dtls in order, so earlier lines absorb packed quantity first. lotQtyDic keys join
            // item id and lot code with a bar, for example item 12 with lot A gives "12|A".
            var itemQtyDic = packedDtls.GroupBy(p => p.ItemId).Select(p => new { ItemId = p.Key, Qty = p.Sum(t => t.Qty) }).ToDictionary(p => p.ItemId, p => p.Qty);
            var lotQtyDic = packedDtls.GroupBy(p => p.ItemId + "|" + p.LotCode).ToDictionary(p => p.Key, p => p.Sum(t => t.Qty));


            // Lot and PickingLot are loaded because the lot lists below group on Lot.Code and
            // PickingLot.Code.
            var includes = new EagerLoadOptions();
            includes.LoadWith(ShippingOrderAssign.LotProperty);
            includes.LoadWith(ShippingOrderAssign.PickingLotProperty);

            var assigns = Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(dtls.Select(p => p.Id).Distinct().ToList(), includes);

            dtls.ForEach(p =>
            {
                SoDetailViewModel detail = new SoDetailViewModel();
                detail.DtlId = p.Id;
                detail.SoNo = so.No;
                detail.LineNo = p.LineNo;
                detail.ItemId = p.ItemId;
                detail.ItemCode = p.ItemCode;
                detail.ItemName = p.ItemName;
                detail.ItemExtProp = p.ItemExtProp;
                detail.ItemExtPropName = p.ItemExtPropName;
                detail.SpecificationModel = p.ItemSpecificationModel;
                // Unpicked assigns are grouped by assigned lot code and sum AssignQty. Picked ones
                // are grouped by picking lot code and sum PickingQty, so the same lot code can
                // appear twice in lots.
                var lots = assigns
                    .Where(l => l.ShippingOrderDetailId == p.Id && !l.IsPicking)
                    .GroupBy(g => g.Lot.Code)
                    .Select(s => new SoDetailLotViewModel() { LotCode = s.Key, Qty = s.Sum(t => t.AssignQty) })
                    .ToList();
                var lotsPick = assigns
                    .Where(l => l.ShippingOrderDetailId == p.Id && l.IsPicking)
                    .GroupBy(g => g.PickingLot.Code)
                    .Select(s => new SoDetailLotViewModel() { LotCode = s.Key, Qty = s.Sum(t => t.PickingQty.Value) });
                lots.AddRange(lotsPick);
                lots.ForEach(l =>
                {
                    // Packed quantity is matched on item and lot code, and is consumed across
                    // entries in order. A lot is listed only while its assigned or picked
                    // quantity exceeds the remaining packed amount, reduced by that amount.
                    var lotKey = p.ItemId + "|" + l.LotCode;
                    // Worked example: 5 packed for a key, with entries of 3 and then 4. The first
                    // entry has 5 not below 3, so the key drops to 2 and the entry is skipped. The
                    // second has 2 below 4, so it is listed with 2 and the key is set to 0.
                    decimal soQty = lotQtyDic.ContainsKey(lotKey) ? lotQtyDic[lotKey] : 0;
                    if (soQty < l.Qty)
                    {
                        l.Qty -= soQty;
                        lotQtyDic[lotKey] = 0;
                        detail.LotCodes.Add(l);
                    }
                    else
                    {
                        lotQtyDic[lotKey] = soQty - l.Qty;
                    }
                });
                //已分配
                if (so.OrderState == ShippingOrderState.Assign)
                {
                    detail.Qty = p.AssignQty;
                }
                else
                {
                    detail.Qty = p.PickingQty;
                }
                // ScanedQty draws on the per-item packed total. With 10 packed and two lines of 6,
                // the first line gets 6 and leaves 4, and the second gets 4 and leaves 0.
                detail.ScanedQty = 0;
                if (itemQtyDic.ContainsKey(p.ItemId))
                {
                    if (itemQtyDic[p.ItemId] >= detail.Qty)
                    {
                        detail.ScanedQty = detail.Qty;
                        itemQtyDic[p.ItemId] -= detail.Qty;
                    }
                    else
                    {
                        detail.ScanedQty = itemQtyDic[p.ItemId];
                        itemQtyDic[p.ItemId] = 0;
                    }
                }

                // Fully packed lines are dropped; only lines with an unscanned remainder are
                // returned.
                if (detail.Qty - detail.ScanedQty > 0)
                {
                    result.Deatails.Add(detail);
                }
            });
            // Every line is already covered by packed quantity, so there is nothing left to scan.
            if (!(result.Deatails.Count > 0))
            {
                throw new ValidationException("发运单不存在待扫描清单".L10N());
            }
            // The sums cover listed lines only. For example, qty 12 and scanned 4 give 4 / 12 *
            // 100 = 33.33, rounded to one decimal as "33.3%". When qty is 0, CompletionRate is
            // left unset.
            decimal qty = result.Deatails.Sum(p => p.Qty);
            decimal scan = result.Deatails.Sum(p => p.ScanedQty);
            if (qty > 0) result.CompletionRate = Math.Round(scan / qty * 100, 1) + "%";//完成率
            return result;
        }

        /// <summary>
        /// Only MixedType.ByOneLevel is checked; other mix types return without a lookup. The
        /// item's category level is written onto dtl and must be among the nodes returned for
        /// categoryLevelId.
        /// </summary>
        private void ValitationItemMix(RePackingSnViewModel dtl, double itemId, MixedType mixType, double categoryLevelId)
        {
            if (mixType == MixedType.ByOneLevel)
            {
                var itemApi = Service.Resolve<ItemController>();
                var validCategoryids = itemApi.GetCateLevelNodesByPtreeId(categoryLevelId);
                var itemcategoryRelation = itemApi.GetItemCategoryRelationData(itemId, CategoryType.ItemCategory);
                // An item with no category relation, or with an ItemCategoryId that is not
                // positive, is rejected before the mixing check.
                if (itemcategoryRelation != null && itemcategoryRelation.ItemCategoryId > 0)
                {
                    dtl.ItemCategoryLevelId = itemcategoryRelation.ItemCaterotyLevelId;
                }
                else
                {
                    throw new ValidationException("标签对应物料未维护物料分类".L10N());
                }

                if (!validCategoryids.Any(p => p == dtl.ItemCategoryLevelId.GetValueOrDefault()))
                {
                    throw new ValidationException("品类混放超出限制".L10N());
                }
            }
        }

        /// <summary>
        /// barcode is read in one of three ways. With isAutoCreateBoxNo it is always a material
        /// label. Otherwise, an empty boxNo makes it a new box number, and a given boxNo makes it a
        /// label to add to that box.
        /// </summary>
        public virtual RePackingData GetBarcode(string barcode, string boxNo, string soNo, bool isAutoCreateBoxNo, int mixType, double CategoryLevelId)
        {
            RePackingData packingData = new RePackingData();
            packingData.Barcode = barcode;
            if (isAutoCreateBoxNo)
            {
                RePackingSnViewModel dtl = new RePackingSnViewModel();
                PackingLabelEx packingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabel(barcode, false, new EagerLoadOptions().LoadWithViewProperty());
                if (packingLabel == null) throw new ValidationException("物料标签[{0}]不存在".L10nFormat(barcode));
                // Any existing packing detail with this barcode blocks it, whichever order or box
                // it was packed under.
                if (GetPackingBarcodeCount(barcode) > 0)
                {
                    throw new ValidationException("物料标签[{0}]已装箱，无法重复装箱".L10nFormat(barcode));
                }
                dtl.Barcode = barcode;
                dtl.ShippingOrderNo = soNo;
                dtl.ItemId = packingLabel.ItemId.Value;
                dtl.ItemCode = packingLabel.ItemCode;
                dtl.ItemName = packingLabel.ItemName;
                dtl.SpecificationModel = packingLabel.ItemSpecificationModel;
                dtl.UnitName = packingLabel.ItemUnitName;
                dtl.ItemExtProp = packingLabel.ItemExtProp;
                dtl.ItemExtPropName = packingLabel.ItemExtPropName;
                dtl.LotCode = packingLabel.Lot;
                dtl.Qty = packingLabel.Qty;
                dtl.ScanDate = DateTime.Now;
                // The mixing check can throw, so ScannedSn is set only for labels that pass it.
                ValitationItemMix(dtl, packingLabel.ItemId.Value, (MixedType)mixType, CategoryLevelId);
                packingData.ScannedSn = dtl;
            }
            else
            {
                // With no current box, the scanned code is taken as the box number to open.
                if (string.IsNullOrEmpty(boxNo))
                {
                    // The count comes from a resolved RePackingListController instance rather than
                    // from this.
                    var count = Service.Resolve<RePackingListController>().GetPackingListCount(barcode);

                    if (count > 0)
                    {
                        // A duplicate box number returns tips instead of throwing, and BoxNo stays
                        // unset.
                        packingData.Tips = "箱号[{0}]已经存在".L10nFormat(barcode);
                        return packingData;
                    }
                    packingData.BoxNo = barcode;
                }
                else
                {
                    // With a box already open, the code is handled as a material label in the same
                    // way as the auto-create branch.
                    RePackingSnViewModel dtl = new RePackingSnViewModel();
                    PackingLabelEx packingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabel(barcode, false, new EagerLoadOptions().LoadWithViewProperty());
                    if (packingLabel == null) throw new ValidationException("物料标签[{0}]不存在".L10nFormat(barcode));
                    if (GetPackingBarcodeCount(barcode) > 0)
                    {
                        throw new ValidationException("物料标签[{0}]已装箱，无法重复装箱".L10nFormat(barcode));
                    }
                    dtl.Barcode = barcode;
                    dtl.ShippingOrderNo = soNo;
                    dtl.ItemId = packingLabel.ItemId.Value;
                    dtl.ItemCode = packingLabel.ItemCode;
                    dtl.ItemName = packingLabel.ItemName;
                    dtl.SpecificationModel = packingLabel.ItemSpecificationModel;
                    dtl.UnitName = packingLabel.ItemUnitName;
                    dtl.ItemExtProp = packingLabel.ItemExtProp;
                    dtl.ItemExtPropName = packingLabel.ItemExtPropName;
                    dtl.LotCode = packingLabel.Lot;
                    dtl.Qty = packingLabel.Qty;
                    dtl.ScanDate = DateTime.Now;
                    ValitationItemMix(dtl, packingLabel.ItemId.Value, (MixedType)mixType, CategoryLevelId);//校验品类混放
                    packingData.ScannedSn = dtl;
                }
            }
            return packingData;
        }
    }
}
