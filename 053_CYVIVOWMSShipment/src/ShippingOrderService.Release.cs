/*
 * Handles purchase-return quantity checks, the release of shipping orders and the lists that feed
 * selection screens. UpdatePurchaseOrderQty collects purchase-return detail lines and passes them
 * to one of two detail updaters. ValidatePurchaseOrderQty compares stored and incoming expected
 * quantities against each purchase order line's uncreated return quantity. The public
 * ReleaseShippingOrder loads orders by id and wraps the shared private release step in a "WMS"
 * transaction; AtuoReleaseShippingOrder calls that private step directly for orders whose
 * warehouse allows release. The selection methods subtract assigned quantity from expected
 * quantity and drop lines with nothing left.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Oauth2Request;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
	/// 发运单
	/// </summary>
	public partial class ShippingOrderService : DomainService
    {
        /// <summary>
        /// 更新采购单的预计数量
        /// </summary>
        public virtual void UpdatePurchaseOrderQty(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, int type, bool isExcept = false)
        {
            // Only details of PurchaseReturn orders are gathered; details of other order types
            // never reach the purchase order updaters.
            var shippingOrderDtlList = new EntityList<ShippingOrderDetail>();
            // A non-empty id list narrows the details to those ids, and an empty list takes every
            // detail. For example, ids [5] against an order with details 5 and 6 keeps only detail
            // 5.
            if (shippingOrderDetailIdList.Count > 0)
            {
                shippingOrderList.Where(p => p.OrderType == OrderType.PurchaseReturn).ForEach(p => {
                    shippingOrderDtlList.AddRange(p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)));
                });
            } else
            {
                shippingOrderList.Where(p => p.OrderType == OrderType.PurchaseReturn).ForEach(p => {
                    shippingOrderDtlList.AddRange(p.ShippingOrderDetailList);
                });
            }

            // Nothing is updated when no purchase-return detail was collected.
            if (shippingOrderDtlList.Count > 0)
            {
                // Type 1 goes to UpdatePurchaseOrderDetailQty with isExcept. Any other value goes
                // to UnDeliverUpdatePurchaseOrderDetailQty, where isExcept is not passed.
                if (type == 1)
                    UpdatePurchaseOrderDetailQty(shippingOrderDtlList, isExcept);
                else UnDeliverUpdatePurchaseOrderDetailQty(shippingOrderDtlList);
            }
        }


        /// <summary>
        /// 验证采购订单的预计数量是否超过发运数量
        /// </summary>
        /// <param name="shippingOrder"></param>
        public virtual void ValidatePurchaseOrderQty(ShippingOrder shippingOrder)
        {
            // Only purchase-return orders are checked; other types return without validation.
            if (shippingOrder.OrderType != OrderType.PurchaseReturn)
                return;

            // Reloads the stored copies of the same detail ids. Their quantities were already
            // deducted from the purchase order lines when the order was saved, so they are added
            // back before the new amounts are applied.
            var detailList = GetShippingOrderDetailList(shippingOrder.ShippingOrderDetailList.Select(p => p.Id).ToList());
            // Stored expected quantity summed per purchase order detail, keyed by the nullable id.
            var poDtlSum = detailList.Where(p => p.PurchaseOrderDetailId.HasValue)
                            .GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) })
                            .ToDictionary(x => x.Id, x => x.ExpectAmount);
            // Incoming expected quantity from the in-memory order, summed per purchase order
            // detail. Two lines on the same detail with 3 and 4 give 7.
            var poDtlAmount = shippingOrder.ShippingOrderDetailList.Where(p => p.PurchaseOrderDetailId.HasValue)
                .GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) })
                .ToDictionary(x => x.Id.Value, x => x.ExpectAmount);
            // Skips the lookup when no incoming line references a purchase order detail.
            if (poDtlAmount.Count == 0)
                return;
            // Loads each purchase order line together with its purchase order and view properties.
            var option = new EagerLoadOptions();
            option.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);
            option.LoadWithViewProperty();
            var dtlIdList = poDtlAmount.Select(p => p.Key).ToList();
            var dtlList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(dtlIdList, option);
            // Remaining equals uncreated return quantity plus stored amount minus incoming amount.
            // With uncreated 10, stored 4 and incoming 12, the result is 2 and passes. Incoming 15
            // gives -1 and throws.
            dtlList.ForEach(p => {
                var unReturnQty = p.UnCreateReturnQty;
                decimal expectQty = unReturnQty;
                if (poDtlSum.ContainsKey(p.Id))
                {
                    //编辑时将已经扣掉的明细再加上
                    expectQty += poDtlSum[p.Id];
                }
                if (poDtlAmount.ContainsKey(p.Id))
                {
                    expectQty -= poDtlAmount[p.Id];
                }

                if (expectQty < 0)
                {
                    // The message receives the computed remainder and the uncreated return
                    // quantity. Checking stops at the first purchase order line that goes
                    // negative.
                    throw new ValidationException("汇总订单数:[{0}]不能大于未建单可退货数:[{1}]".L10nFormat(expectQty, p.UnCreateReturnQty));
                }
            });

        }

        /// <summary>
        /// 验证采购订单的预计数量是否超过发运数量
        /// </summary>
        public virtual void ValidatePurchaseOrderQty(SupplierReturnSO shippingOrder)
        {
            // Same calculation as the ShippingOrder overload, but with no order-type check, so it
            // runs for every SupplierReturnSO passed in.
            var detailList = GetShippingOrderDetailList(shippingOrder.ShippingOrderDetailList.Select(p => p.Id).ToList());
            var poDtlSum = detailList.Where(p => p.PurchaseOrderDetailId.HasValue)
                            .GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) })
                            .ToDictionary(x => x.Id, x => x.ExpectAmount);
            var poDtlAmount = shippingOrder.ShippingOrderDetailList.Where(p => p.PurchaseOrderDetailId.HasValue)
                .GroupBy(p => p.PurchaseOrderDetailId).Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) })
                .ToDictionary(x => x.Id.Value, x => x.ExpectAmount);
            if (poDtlAmount.Count == 0)
                return;
            var option = new EagerLoadOptions();
            option.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);
            option.LoadWithViewProperty();
            var dtlIdList = poDtlAmount.Select(p => p.Key).ToList();
            var dtlList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(dtlIdList, option);
            dtlList.ForEach(p => {
                var unReturnQty = p.UnCreateReturnQty;
                decimal expectQty = unReturnQty;
                if (poDtlSum.ContainsKey(p.Id))
                {
                    //编辑时将已经扣掉的明细再加上
                    expectQty += poDtlSum[p.Id];
                }
                if (poDtlAmount.ContainsKey(p.Id))
                {
                    expectQty -= poDtlAmount[p.Id];
                }

                if (expectQty < 0)
                {
                    throw new ValidationException("汇总订单数:[{0}]不能大于未建单可退货数:[{1}]".L10nFormat(expectQty, p.UnCreateReturnQty));
                }
            });

        }

        /// <summary>
        /// 自动释放发运单
        /// </summary>
        /// <param name="shippingOrderList"></param>
        public virtual void AtuoReleaseShippingOrder(EntityList<ShippingOrder> shippingOrderList)
        {
            // Each warehouse is looked up once, however many orders share it.
            var warehouseIdList = shippingOrderList.Select(p => p.ShippingWareHouseId).Distinct().ToList();
            var wareHouseExtList = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseIdList);
            // Only warehouses whose extension record has IsRelease set qualify. A warehouse with
            // no extension record is left out.
            var relWarehouseIdList = wareHouseExtList.Where(p => p.IsRelease).Select(p => p.WarehouseId).ToList();
            var relShippingOrderList = new EntityList<ShippingOrder>();
            shippingOrderList.Where(p => relWarehouseIdList.Contains(p.ShippingWareHouseId)).ForEach(q => relShippingOrderList.Add(q));
            if (relShippingOrderList.Count > 0)
            {
                // Releases as the current identity at the time given by ToolController. No
                // transaction is opened here. An unaudited or already released order among these
                // makes the private step throw before anything is saved.
                ReleaseShippingOrder(relShippingOrderList, AppRuntime.IdentityId, AppRuntime.Service.Resolve<ToolController>().GetCurrentTime());
            }
        }

        /// <summary>
        /// 释放发运单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <param name="releaseId"></param>
        /// <param name="releaseTime"></param>
        public virtual void ReleaseShippingOrder(List<double> shippingOrderIdList, double releaseId, DateTime releaseTime)
        {
            // Orders are loaded through a resolved ShippingOrderService rather than this instance.
            EntityList<ShippingOrder> shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList, null);
            // Fewer orders found than ids requested is treated as a missing order, and nothing is
            // released.
            if (shippingOrderList.Count < shippingOrderIdList.Count)
            {
                throw new ValidationException("您想释放的发运单不存在于系统！".L10N());
            }

            // The release and its save run inside one transaction on the "WMS" connection. If the
            // private step throws, Complete is never reached and nothing is committed.
            using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                ReleaseShippingOrder(shippingOrderList, releaseId, releaseTime);

                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 释放发运单
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="releaseId"></param>
        /// <param name="releaseTime"></param>
        private void ReleaseShippingOrder(EntityList<ShippingOrder> shippingOrderList, double releaseId, DateTime releaseTime)
        {
            // Orders still in New state have not been audited. Every offending number is joined
            // into one message. This check and the next one run before any order is changed.
            List<string> noList = shippingOrderList.Where(p => p.OrderState == ShippingOrderState.New).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}还没审核，不能释放！".L10nFormat(string.Join(",", noList)));
            }

            // Releasing twice is rejected, and all already released numbers are reported together.
            noList = shippingOrderList.Where(p => p.IsRelease).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}已经释放，不能重复操作！".L10nFormat(string.Join(",", noList)));
            }

            // Fields are set in memory on every order, then the whole list is saved in one call.
            shippingOrderList.ForEach(p => {
                //修改释放状态和释放时间以及 释放人               
                p.IsRelease = true;
                p.ReleaserId = releaseId;
                p.ReleaseDate = releaseTime;
            });

           RepositoryFactory.Save(shippingOrderList);
        }

        /// <summary>
        /// 返回SODetail类型
        /// </summary>
        /// <param name="soId"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailDatas(double soId, string keyword, PagingInfo pagingInfo)
        {
            var shippingOrderDetails = new EntityList<ShippingOrderDetail>();

            // Loads detail lines of the order for the keyword and page.
            var dtlList = GetUnManualSODetail(soId, pagingInfo, keyword);
            if (dtlList == null || dtlList.Any() == false)
            {
                return shippingOrderDetails;
            }

            var soDtlIdList = dtlList.Select(p => p.Id).ToList();
            // Assignment rows for all loaded details are fetched in one query and matched per
            // detail below.
            var soAssignList = GetShippingOrderAssigns(soDtlIdList);
            foreach (var dtl in dtlList)
            {
                // Open quantity is expected minus assigned. Expected 10 and assigned 10 skips the
                // line; assigned 3 keeps it with ExpectQtyExt 7.
                var asgAmount = soAssignList.Where(t => t.ShippingOrderDetailId == dtl.Id).Sum(t => t.AssignQty);
                if (dtl.ExpectQty - asgAmount <= 0)
                {
                    continue;
                }

                dtl.ExpectQtyExt = dtl.ExpectQty - asgAmount;
                shippingOrderDetails.Add(dtl);

            }
            // A paged query keeps the paged total from the detail query when it reports one;
            // otherwise the total is the number of lines kept.
            shippingOrderDetails.SetTotalCount(!PagingInfo.IsNullOrEmpty(pagingInfo) && dtlList.TotalCount > 0 ? dtlList.TotalCount : shippingOrderDetails.Count);
            return shippingOrderDetails;
        }

        /// <summary>
        /// 获取所有选择的ShippingOrderDetail表中的数据类型
        /// </summary>
        /// <param name="soId"></param>
        /// <param name="soDtlIds"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<SelectSoDetailViewModel> GetSelectSoDetailViewModels(double soId, List<double> soDtlIds, string keyword, PagingInfo pagingInfo)
        {
            var selectSoDetailViewModels = new EntityList<SelectSoDetailViewModel>();
            // Loads the order's details limited by soDtlIds, keyword and page.
            var dtlList = GetSoDetails(soId, soDtlIds, keyword, pagingInfo);
            if (dtlList == null || dtlList.Any() == false)
            {
                return selectSoDetailViewModels;
            }

            var soDtlIdList = dtlList.Select(p => p.Id).ToList();
            // Assignment rows for all loaded details are fetched once and summed per detail inside
            // the loop.
            var soAssignList = GetShippingOrderAssigns(soDtlIdList);
            foreach (var dtl in dtlList)
            {
                var asgAmount = soAssignList.Where(t => t.ShippingOrderDetailId == dtl.Id).Sum(t => t.AssignQty);
                // Fully assigned lines are dropped, so the view model list may be shorter than the
                // page.
                if (dtl.ExpectQty - asgAmount <= 0)
                {
                    continue;
                }

                // ExpectQty keeps the full expected quantity, while Qty holds only the unassigned
                // remainder. Expected 8 with 5 assigned gives Qty 3.
                selectSoDetailViewModels.Add(new SelectSoDetailViewModel
                {
                    SoDetailId = dtl.Id,
                    LineNo = dtl.LineNo,
                    ItemId = dtl.ItemId,
                    ItemCode = dtl.ItemCode,
                    ItemName = dtl.ItemName,
                    ItemSpecificationModel = dtl.ItemSpecificationModel,
                    ItemUnitName = dtl.ItemUnitName,
                    AppointLotCode = dtl.LotCode,
                    AppointProjectNo= dtl.AppointProject,
                    AppointTaskNo = dtl.AppointTaskNo,
                    ExpectQty = dtl.ExpectQty,
                    Qty = dtl.ExpectQty - asgAmount,
                    IsIgnoreItemExtProp = dtl.IsIgnoreItemExtProp,
                    ItemExtProp = dtl.ItemExtProp,
                    ItemExtPropName = dtl.ItemExtPropName
                });
            }

            // As above, a paged query keeps the paged total.
            selectSoDetailViewModels.SetTotalCount(!PagingInfo.IsNullOrEmpty(pagingInfo) && dtlList.TotalCount > 0 ? dtlList.TotalCount : selectSoDetailViewModels.Count);
            return selectSoDetailViewModels;
        }

        /// <summary>
        /// 获取Asn类型
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<SelectAsnViewModel> GetSelectAsnViewModels(double supplierId, string keyword, PagingInfo pagingInfo)
        {
            var selectAsnViewModels = new EntityList<SelectAsnViewModel>();

            // Fetches the supplier's ASNs through the IReceipt service, passing keyword and paging
            // through unchanged.
            var asnList = AppRuntime.Service.Resolve<IReceipt>().GetAsnDatas(supplierId, keyword, pagingInfo);
            foreach (AsnData asn in asnList)
            {
                // Copies only the header display fields of each ASN.
                selectAsnViewModels.Add(new SelectAsnViewModel
                {
                    AsnNo = asn.AsnNo,
                    SupplierCode = asn.SupplierCode,
                    SupplierName = asn.SupplierName,
                    OrderType = asn.OrderType,
                    TransactionCode = asn.TransactionCode,
                    WarehouseCode = asn.WarehouseCode,
                    WarehouseName = asn.WarehouseName
                });
            }

            return selectAsnViewModels;
        }

        /// <summary>
        /// 获取AsnDetai类型
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<SelectAsnDetailViewModel> GetSelectAsnDetailViewModels(string asnNo, string keyword, PagingInfo pagingInfo)
        {
            var selectAsnDetailViewModels = new EntityList<SelectAsnDetailViewModel>();

            // Fetches the lines of the given ASN through IReceipt with the same keyword and
            // paging.
            var asnDtlList = AppRuntime.Service.Resolve<IReceipt>().GetAsnDetailDatas(asnNo, keyword, pagingInfo);
            foreach (AsnDetailData asnDtl in asnDtlList)
            {
                // Keeps the purchase order ids and line numbers so a selected ASN line can be
                // linked back to its purchase order detail.
                selectAsnDetailViewModels.Add(new SelectAsnDetailViewModel
                {
                    LineNo = asnDtl.LineNo,
                    ItemId = asnDtl.ItemId,
                    ItemCode = asnDtl.ItemCode,
                    ItemName = asnDtl.ItemName,
                    ItemSpecificationModel = asnDtl.ItemSpecificationModel,
                    ItemUnitName = asnDtl.ItemUnitName,
                    Qty = asnDtl.Qty,
                    UnCreateReturnQty = asnDtl.UnCreateReturnQty,                   
                    PurchaseOrderId = asnDtl.PurchaseOrderId,
                    PurchaseOrderNo = asnDtl.PurchaseOrderNo,
                    PurchaseOrderDetailId = asnDtl.PurchaseOrderDetailId,
                    PurchaseOrderDetailLineNo = asnDtl.PurchaseOrderDetailLineNo,
                });
            }

            return selectAsnDetailViewModels;
        }

        /// <summary>
        /// 获取批量添加时发运单明细类型
        /// </summary>
        /// <param name="critreia"></param>
        /// <returns></returns>
        public virtual EntityList<BatchAddSoDetailViewModel> GetBatchAddSoDetailViewModels(BatchAddSoDetailCritreia critreia)
        {
            var di = new EntityList<BatchAddSoDetailViewModel>();
            // Purchase returns get an empty list; items are not offered for batch adding on that
            // order type.
            if (critreia.OrderType == OrderType.PurchaseReturn)
            {
                return di;
            }

            // Loads the items matching the criteria.
            var items = SetItemData(critreia); 
            // An empty item result returns the empty list without a total count.
            if (items.Any() == false)
            {
                return di;
            }

            foreach (Item item in items)
            {
                // Warehouse and shipper come from the criteria, and the remaining fields come from
                // the item.
                di.Add(new BatchAddSoDetailViewModel
                {
                    WarehouseId = critreia.WarehouseId,
                    ShipperCode = critreia.ShipperCode,
                    ItemId = item.Id,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemSpecificationModel = item.SpecificationModel,
                    ItemEnableExtendProperty = item.EnableExtendProperty,
                    ItemType = item.Type,
                    ItemUnitName = item.UnitName,
                    CreateBy = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateBy = item.UpdateByName,
                    UpdateDate = item.UpdateDate,
                });

                // The total is the item query's total when positive, otherwise the number of items
                // loaded. A total of 0 with 5 items loaded gives 5.
                di.SetTotalCount(items.TotalCount > 0 ? items.TotalCount : items.Count);
            }

            return di;
        }

    }
}
