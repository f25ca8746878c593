// Description: 补打包列表
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.MES;
using CYVIVO.LES;
using CYVIVO.Resources;
using CYVIVO.EventMessages.WMS.Shipment;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController:IRePackingListService
    {
        #region 删除补打包明细
        /// <summary>
        /// Undoes the repacking of the given items: it takes back their quantities from the
        /// shipping plan details, deletes the items and their shipping plan records, and releases
        /// their pallets. It then recalculates the state of each affected shipping order and
        /// repacking list.
        /// </summary>
        private void DeleteItems(IEnumerable<DeliveryReItemList> reItems)
        {
            var reItemIds = reItems.Select(t => t.Id);
            // Loads the shipping plan records that point at these items in batches
            // (SplitContains), with each record's detail loaded eagerly, so the grouping below can
            // work on the detail objects.
            EntityList<ShippingInCnRecord> shippingInCnRecords = reItemIds.SplitContains(temp => Query<ShippingInCnRecord>().Where(t => temp.Contains(t.ReItemListId))
                                    .EagerLoad(ShippingInCnRecord.ShippingInCnDetailProperty).ToList());
            var ctl = AppRuntime.Service.Resolve<RePackingListController>();
            var shippingInCnDetails = shippingInCnRecords.Select(t => t.ShippingInCnDetail);
            shippingInCnRecords.GroupBy(t => t.ShippingInCnDetail).ForEach(t =>
            {
                var detailInCn = t.Key;
                // For example, if two records on one detail ship 3 and 5, that detail's
                // RePakingQty drops by 8 before its state is set again.
                detailInCn.RePakingQty -= t.ToList().Sum(x => x.ShippingQty);
                ctl.SetState(t.Key);
            });
            // The item rows are deleted after the records have been read, because the query above
            // finds the records through the item ids.
            DB.Delete<DeliveryReItemList>().Where(t => reItemIds.Contains(t.Id)).Execute();
            var deleteIds = shippingInCnRecords.Select(t => t.Id);
            // The guard skips the delete when no plan records were found.
            if (deleteIds.Any())
            {
                DB.Delete<ShippingInCnRecord>().Where(t => deleteIds.Contains(t.Id)).Execute();
            }

            var deleteSnIds = reItems.Select(t => t.ShippingOrderSnId);
            if (deleteSnIds.Any())
            {
                // Clearing RePackingNo and IsDeliveryPacking frees each pallet so a later
                // repacking list can bind it.
                DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, "")
                       .Set(p => p.IsDeliveryPacking, false)
                       .Where(p => deleteSnIds.Contains(p.Id)).Execute();
            }
            // This runs after the pallet flags are reset, so each shipping order's state is worked
            // out from the updated pallets; Distinct keeps each order to one pass.
            AppRuntime.Service.Resolve<RePackingListController>().UpdateShippingOrderState(reItems.Select(t => t.ShippingOrderId).Distinct().ToList());
            // Items are grouped by the repacking list that owns their box, through the
            // DeliveryRePackingDetail navigation, so each list's data is reset once.
            var groupRes = reItems.GroupBy(t => t.DeliveryRePackingDetail.DeliveryRePackingListId);
            foreach (var temp in groupRes)
            {
                //补打包设置状态
                AppRuntime.Service.Resolve<RePackingListController>().SetRePackingListData(temp.Key);
            }

        }
        #endregion

        #region 更改出货计划
        public virtual void UpdateShippingInCn(EntityList<DeliveryReItemList> list)
        {
            var reItemIds = list.Select(t => t.Id).Distinct();
            // Reads the plan records in batches before anything is deleted, so their quantities
            // can be subtracted first.
            EntityList<ShippingInCnRecord> shippingInCnRecords = reItemIds.SplitContains(temp => DB.Query<ShippingInCnRecord>().Where(t => temp.Contains(t.ReItemListId)).ToList());

            foreach (var item in shippingInCnRecords.GroupBy(t => t.ShippingInCnDetailId))
            {
                decimal qtyTemp = item.Sum(x => x.ShippingQty);
                // When the summed ShippingQty for a detail is zero or less, qty stays null.
                decimal? qty = null;
                if (qtyTemp > 0)
                {
                    qty = qtyTemp;
                }
                // The subtraction runs as a database-side update of the current RePakingQty, not
                // on loaded detail entities.
                DB.Update<ShippingInCnDetail>().Where(t => t.Id == item.Key).Set(t => t.RePakingQty, t => t.RePakingQty - qty).Execute();
            }
            // The records are removed by ReItemListId in batches, after all the quantity updates
            // above.
            DataProcessEx.SplitDataExecute(reItemIds.ToList(), temp => DB.Delete<ShippingInCnRecord>().Where(t => temp.Contains(t.ReItemListId)).Execute());
        }
        #endregion

        #region 更改出货托
        public virtual void UpdateShippingOrderSn(EntityList<DeliveryRePackingList> list)
        {
            // Collects every distinct outer box label number used by items in all the bills,
            // leaving out empty ones, so the packing labels can be loaded in one query.
            var outBoxLabelNos = list.SelectMany(p => p.DetailList).SelectMany(p => p.DetailList).Where(p => p.OutBoxLabelNo != "").Select(p => p.OutBoxLabelNo).Distinct().ToList();
            // The labels are indexed by PackageNo. Each entry holds all labels of one package,
            // which are counted against the items that claim that package.
            var labelDict = EntityQueryerExtension.ToList(Query<PackingLabel>().Where(p => outBoxLabelNos.Contains(p.PackageNo))).GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var bill in list)
            {
                var reItems = bill.DetailList.SelectMany(p => p.DetailList).ToList();
                var soSnIds = reItems.Select(p => p.ShippingOrderSnId).Distinct().ToList();
                // Binds every pallet of this bill's items to the bill number, in batches.
                soSnIds.SplitDataExecute(tmpIds => DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, bill.No).Set(p => p.IsDeliveryPacking, true).Where(p => tmpIds.Contains(p.Id)).Execute());


                var allReItems = reItems.Where(p => p.OutBoxLabelNo != "").ToList();
                foreach (var detail in bill.DetailList)
                {
                    var detailReItems = allReItems.Where(p => p.DeliveryRePackingDetailId == detail.Id).GroupBy(p => p.OutBoxLabelNo).ToDictionary(p => p.Key, s => s.ToList());
                    var pkbNos = new List<string>();
                    foreach (var kvp in detailReItems)
                    {
                        List<PackingLabel> labels;
                        if (labelDict.TryGetValue(kvp.Key, out labels))
                        {
                            // If a package's label count differs from the number of items in this
                            // box that claim it, the box holds only part of the package. For
                            // example, 3 labels against 2 items sends both items' LabelNo values
                            // to be unbound and clears their OutBoxLabelNo in memory.
                            if (labels.Count != kvp.Value.Count)
                            {
                                pkbNos.AddRange(kvp.Value.Select(p => p.LabelNo));
                                detail.DetailList.Where(p => p.OutBoxLabelNo == kvp.Key).ForEach(p => p.OutBoxLabelNo = "");
                            }
                        }
                    }
                    if (pkbNos.Count > 0)
                    {
                        // The unbind call runs once per box, and only when some package in it did
                        // not match.
                        AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(pkbNos, new List<string>());
                    }
                }
                var bindSoIds = reItems.Select(p => p.ShippingOrderId).Distinct().ToList();//上架单对应的原出货通知单
                var sos = Query<ShippingOrder>().Where(p => bindSoIds.Contains(p.Id)).EagerLoad(ShippingOrder.ShippingOrderSnListProperty).ToList();//根据上面要绑定的出货通知单查询出该通知单下的所有托
                // Each bound shipping order is sorted by its pallets: all bound means RePacked,
                // some bound means RePacking, none bound means NoPacking. All returns true for an
                // order with no pallets, so such an order counts as RePacked.
                var allPackeds = new List<double>();
                var rePackings = new List<double>();
                var noPackings = new List<double>();
                foreach (var item in sos)
                {
                    if (item.ShippingOrderSnList.All(p => p.IsDeliveryPacking))//出货通知单下所有托都有绑定补打包单
                    {
                        allPackeds.Add(item.Id);
                    }
                    else if (item.ShippingOrderSnList.Any(p => p.IsDeliveryPacking))
                    {
                        rePackings.Add(item.Id);
                    }
                    else
                    {
                        noPackings.Add(item.Id);
                    }
                }
                // The ids gathered from ShippingOrder are used to update SaleOutSO rows.
                if (allPackeds.Count > 0)
                    DB.Update<SaleOutSO>().Set(p => p.IsDeliveryPacking, true).Set(p => p.RePackingState, RePackingState.RePacked).Where(p => allPackeds.Contains(p.Id)).Execute();
                if (rePackings.Count > 0)
                    DB.Update<SaleOutSO>().Set(p => p.IsDeliveryPacking, false).Set(p => p.RePackingState, RePackingState.RePacking).Where(p => rePackings.Contains(p.Id)).Execute();
                if (noPackings.Count > 0)
                    DB.Update<SaleOutSO>().Set(p => p.IsDeliveryPacking, false).Set(p => p.RePackingState, RePackingState.NoPacking).Where(p => noPackings.Contains(p.Id)).Execute();

            }

        }
        #endregion


        /// <summary>
        /// Collects three kinds of pending deletions from the bills: items removed from a box,
        /// removed bills, and removed boxes. It then releases the pallets of every repacking item
        /// under any of them and reverses the shipping plan quantities.
        /// </summary>
        public virtual void DeleteReItemListForUpdate(EntityList<DeliveryRePackingList> list)
        {
            //补打包单明细
            var deleteReItems = new List<Entity>();
            list.SelectMany(p => p.DetailList).ForEach(p => deleteReItems.AddRange(p.DetailList.DeletedList));
            // The ids are converted to double to compare with entity Id values. The Select is
            // deferred, so it is evaluated when used in the query.
            var deleteReItemsIds = deleteReItems.Select(p => Convert.ToDouble(p.GetId()));
            //补打包单
            var deleteBills = new List<Entity>();
            deleteBills.AddRange(list.DeletedList);
            var deleteBillIds = deleteBills.Select(p => Convert.ToDouble(p.GetId()));
            //补打包单箱
            var deleteDtls = new List<Entity>();
            list.ForEach(p => deleteDtls.AddRange(p.DetailList.DeletedList));
            var deleteDtlIds = deleteDtls.Select(p => Convert.ToDouble(p.GetId()));

            if (deleteReItemsIds.Any() || deleteBillIds.Any() || deleteDtlIds.Any())
            {
                // One query matches items by their own id, their bill id through the box, or their
                // box id. This covers items whose parent bill or box was removed without listing
                // them one by one.
                var deleteReItemList = Query<DeliveryReItemList>().Where(p => deleteReItemsIds.Contains(p.Id) || deleteBillIds.Contains(p.DeliveryRePackingDetail.DeliveryRePackingListId) || deleteDtlIds.Contains(p.DeliveryRePackingDetailId)).ToList();
                var deleteSnIds = deleteReItemList.Select(p => p.ShippingOrderSnId).ToList();
                var bindSoIds = deleteReItemList.Select(p => p.ShippingOrderId).Distinct().ToList();//出货通知单
                DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, "")
                       .Set(p => p.IsDeliveryPacking, false)
                       .Where(p => deleteSnIds.Contains(p.Id)).Execute();
                // Recomputes the shipping order states after the pallets are reset.
                UpdateShippingOrderState(bindSoIds);

                // Subtracts the items' quantities from the plan details and deletes their plan
                // records.
                UpdateShippingInCn(deleteReItemList);
            }
        }
    }
}
