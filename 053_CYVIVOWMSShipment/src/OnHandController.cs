/*
 * Reads on-hand inventory by LPN, lot and location for shipment screens. Each public method builds
 * a LotLpnOnhand or LotOnhand query through the inherited Query<T>, adds optional filters only for
 * the arguments that are supplied, and loads the rows with view properties. Project and task
 * filters also accept rows stored as "*", so such stock matches any requested value.
 * GetPackingOnhandViewModel resolves a shipping order by its bill number and converts rows through
 * ToPackingOnhandViewModel. SetQueryBillNo uses the same order's open details to narrow a
 * packing-label query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using CYVIVO.WMS.Common;
using System.Data.Common;
using CYVIVO.WMS.Shipment.ViewModels;
using System.Net.Http.Headers;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// The methods are virtual, and none of them keeps state between calls; each builds and runs
    /// its own query.
    /// </summary>
    public class OnHandController : DomainController
    {
        /// <summary>
        /// 获取库存列表
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="itemId">商品Id</param>
        public virtual EntityList<LotLpnOnhand> GetOnHandLpn(double warehouseId, double itemId, double? areaId, double? storageLocationId,
            PagingInfo pagingInfo, string keyword, string storerCode = "", string itemExtProp = "", bool? isIgnoreItemExtProp = false)
        {
            // Only rows with stock still available (AvailableQty > 0) whose LPN contains the
            // keyword are returned, so an empty keyword leaves the LPN unfiltered.
            var query = this.Query<LotLpnOnhand>(p => p.WarehouseId == warehouseId && p.ItemId == itemId && p.AvailableQty > 0 && p.Lpn.Contains(keyword));
            if(areaId != null)
            {
                // The area filter is applied through a join, so only rows whose StorageAreaId
                // equals the requested area remain.
                query = query.Join<StorageArea>((a,b) => a.StorageAreaId == b.Id && b.Id == areaId);
            }
            if(storageLocationId != null)
            {
                query = query.Where(p => p.StorageLocationId == storageLocationId.Value);
            }
            if (!string.IsNullOrEmpty(storerCode))
            {
                query = query.Where(p => p.StorerCode == storerCode);
            }
            if (isIgnoreItemExtProp != null && !isIgnoreItemExtProp.Value)
            {
                //排除商品属性不同的库存
                query.Where(p => p.ItemExtProp == itemExtProp);
            }
           
            // Results are paged by pagingInfo, and view properties are loaded eagerly.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// itemExtProp is compared exactly, so an item whose extended property differs does not
        /// match. isForAssign adds a check on the location's lock flags.
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhand(double warehouseId, double itemId, double? storageAreaId, double? storageLocationId, double? lotId, string lpn, string itemExtProp,
          PagingInfo pagingInfo, string keyword, string storerCode = "", string projectNo = "",string taskNo="", bool isForAssign=false)
        {
            // The rows are joined to StorageLocationOperation on location, and rows with State 1
            // or no available quantity are removed before the optional filters are added.
            var query = this.Query<LotLpnOnhand>().Join<StorageLocationOperation>((a, b) => a.StorageLocationId == b.StorageLocationId)
                .Where(p => p.WarehouseId == warehouseId
                && p.ItemId == itemId
                && p.ItemExtProp == itemExtProp
                && p.AvailableQty > 0
                && (int)p.State != 1
                );

            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword matches LPN, lot code or project number as a substring, so "A1"
                // finds the LPN "PA100" as well as the project "A1-X".
                query = query.Where(a => a.Lpn.Contains(keyword) || a.LotCode.Contains(keyword) || a.ProjectNo.Contains(keyword));
            }
            if (!string.IsNullOrEmpty(storerCode))
            {
                query = query.Where(p => p.StorerCode == storerCode);
            }
            if (!string.IsNullOrEmpty(projectNo))
            {
                // Rows whose project is "*" stay in the result for every projectNo. With projectNo
                // "P7", both "P7" and "*" rows are returned.
                query = query.Where(p => p.ProjectNo == projectNo || p.ProjectNo == "*");
            }
            if (!string.IsNullOrEmpty(taskNo))
            {
                query = query.Where(p => p.TaskNo == taskNo || p.TaskNo == "*");
            }
            if (storageAreaId != null)
            {
                query = query.Where(p => p.StorageAreaId == storageAreaId);
            }
            if (storageLocationId != null)
            {
                query = query.Where(p => p.StorageLocationId == storageLocationId);
            }
            if (lotId != null)
            {
                query = query.Where(p => p.LotId == lotId);
            }
            if (!string.IsNullOrEmpty(lpn))
            {
                query = query.Where(p => p.Lpn == lpn);
            }
            if (isForAssign)
            {
                // When the rows are meant for assignment, rows are dropped if their location has
                // IsOutLock, IsCountLock or IsBackup set.
                query = query.Where(p => p.StorageLocation.IsOutLock == false && p.StorageLocation.IsCountLock == false && p.StorageLocation.IsBackup == false);
            }
            var queryResult = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return queryResult;
        }
        /// <summary>
        /// 是否存在库存
        /// </summary>
        public virtual bool IsExistOnHand(double warehouseId, double itemId, double? areaId, double? storageLocationId, string lpn, double? lotId)
        {
            // IsExistOnHand applies the same optional area, location, LPN and lot filters as the
            // list queries but returns only whether at least one row with available stock matches.
            var query = this.Query<LotLpnOnhand>(p => p.WarehouseId == warehouseId
                && p.ItemId == itemId 
                && p.AvailableQty > 0
                );
            if (areaId != null)
            {
                query = query.Where(p => p.StorageAreaId == areaId.Value);
            }
            if (storageLocationId != null)
            {
                query = query.Where(p => p.StorageLocationId == storageLocationId.Value);
            }
            if (!string.IsNullOrEmpty(lpn))
            {
                query = query.Where(p => p.Lpn == lpn);
            }
            if (lotId != null)
            {
                query = query.Where(p => p.LotId == lotId);
            }
            return query.Count() > 0;
        }
        /// <summary>
        /// 据商品Id，仓库Id获取库存实时数据
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(List<double> itemIds, List<double> warehouseIds, string storeCode, string projectNo,string taskNo)
        {
            // Item ids are de-duplicated before they reach SplitContains, and the lambda builds
            // its query only from the ids it is given in pItemIds. Rows with State 20 are skipped.
            return itemIds.Distinct().SplitContains(pItemIds =>
            {
                var query = this.Query<LotLpnOnhand>();
                query.Where(p => p.AvailableQty > 0 && (int)p.State != 20 && pItemIds.Contains(p.ItemId));
                if (warehouseIds != null && warehouseIds.Count > 0)
                {
                    // The warehouse filter is added only when a non-empty list is passed. A null
                    // or empty list means every warehouse.
                    query.Where(p => warehouseIds.Distinct().ToList().Contains(p.WarehouseId));
                }
                if (!string.IsNullOrEmpty(storeCode))
                {
                    query.Where(p => p.StorerCode == storeCode);
                }
                if (!string.IsNullOrEmpty(projectNo))
                {
                    query.Where(p => p.ProjectNo == projectNo || p.ProjectNo == "*");
                }
                if (!string.IsNullOrEmpty(taskNo))
                {
                    query.Where(p => p.TaskNo == taskNo || p.TaskNo == "*");
                }
                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取指定明细Id的库存数据
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(List<double> onhandIds)
        {
            // The caller's onhandIds are passed to SplitContains without removing duplicates, and
            // each lambda call loads the rows whose Id is among the ids it receives, unpaged.
            return onhandIds.SplitContains(ids =>
            {
                var query2 = this.Query<LotLpnOnhand>();
                return query2.Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }


        /// <summary>
        /// Returns false only when a bill number is given, the query is not a cancel query, and the
        /// order has no detail still open. In every other case it returns true. A cancel query
        /// limits the labels to those already assigned to the bill.
        /// </summary>
        private bool SetQueryBillNo(IEntityQueryer<PackingLabelEx> query,PackingOnhandCritreia criteria)
        {
            bool rtn = true;
            if (!criteria.BillNo.IsNullOrEmpty())
            {
                if (criteria.IsCancelQuery == null || criteria.IsCancelQuery == false)
                {
                    // Outside a cancel query, only labels not yet assigned to any order (OrderNo
                    // null) are kept.
                    query.Where<PackingLabelAssign>((p, pa) => pa.OrderNo == null);
                   //对出货单定制逻辑，所有的 需求明细数量都出完时查不到货

                    var details = AppRuntime.Service.Resolve<ShippingOrderService>().GetSerialOrderDetail(criteria.BillNo, null);

                    // A detail stays open when ExpectQty exceeds AssignQty + CancelQty and the
                    // order is audited or partly assigned, picked or delivered. For example, 10
                    // expected with 6 assigned and 4 cancelled is closed, because 10 > 10 is
                    // false.
                    var dtls = details.Where(p =>
                        p.ExpectQty > p.AssignQty + p.CancelQty &&
                        (p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartPicking || p.OrderState == ShippingOrderState.PartDelivery)).ToList();

                    if (dtls.Any())
                    {                        
                        List<double> dtlItemIds = dtls.Select(p => p.ItemId).Distinct().ToList();
                        // Zero or missing appointed area, location and lot ids, and empty
                        // appointed LPNs, are left out, so those details place no restriction on
                        // their field.
                        List<double> dtlAreaIds = dtls.Where(p => p.AppointStorageAreaId > 0).Select(p => (double)p.AppointStorageAreaId.Value).Distinct().ToList();
                        List<double?> dtlLocIds = dtls.Where(p => p.AppointStorageLocationId > 0).Select(p => p.AppointStorageLocationId).Distinct().ToList();
                        List<string> dtlLpns = dtls.Where(p => p.AppointLpn.IsNotEmpty()).Select(p => p.AppointLpn).Distinct().ToList();
                        List<string> dtlLotCodes = dtls.Where(p => p.AppointLotId > 0).Select(p => p.AppointLot.Code).Distinct().ToList();
                        // A blank appointed project or task becomes "*", so these two lists are
                        // never empty when open details exist, and their filters always apply.
                        List<string> dtlProjects = dtls.Select(p => string.IsNullOrEmpty(p.AppointProject) ? "*" : p.AppointProject).Distinct().ToList();
                        List<string> dtlTaskNos = dtls.Select(p => string.IsNullOrEmpty(p.AppointTaskNo) ? "*" : p.AppointTaskNo).Distinct().ToList();
                        List<string> dtlItemExtProps = dtls.Where(p => !string.IsNullOrEmpty(p.ItemExtProp)).Select(p => p.ItemExtProp).Distinct().ToList();

                        // Each WhereIf adds its condition through PackingLabelSn only when the
                        // matching list has entries. The conditions are combined together across
                        // fields.
                        query.WhereIf<PackingLabelSn>(dtlItemIds.Any(), (p, r) => dtlItemIds.Contains(r.ItemId));
                        query.WhereIf<PackingLabelSn>(dtlAreaIds.Any(), (p, r) => dtlAreaIds.Contains(r.StorageLocation.AreaId));
                        query.WhereIf<PackingLabelSn>(dtlLocIds.Any(), (p, r) => dtlLocIds.Contains(r.StorageLocationId));
                        query.WhereIf<PackingLabelSn>(dtlLpns.Any(), (p, r) => dtlLpns.Contains(r.Lpn));
                        query.WhereIf<PackingLabelSn>(dtlLotCodes.Any(), (p, r) => dtlLotCodes.Contains(r.Lot));
                        query.WhereIf<PackingLabelSn>(dtlProjects.Any(), (p, r) => dtlProjects.Contains(r.ProjectNo));
                        query.WhereIf<PackingLabelSn>(dtlTaskNos.Any(), (p, r) => dtlTaskNos.Contains(r.TaskNo));
                        // The item extended-property filter runs on the label itself rather than
                        // on the PackingLabelSn join.
                        query.WhereIf(dtlItemExtProps.Any(), p => dtlItemExtProps.Contains(p.ItemExtProp));
                    }
                    else
                    {
                        rtn = false;
                        //无明细不允许安排出货
                    }              
                }
                else
                {
                    query.Where<PackingLabelAssign>((p, pa) => pa.OrderNo == criteria.BillNo);
                }
            }
            return rtn;
        }


        /// <summary>
        /// 根据产品货物Id获取产品库存
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<LotAtt04ViewModel> GetLotOnhandLotAtt04(double itemId, string keyword)
        {
            // LotId > 0 keeps only on-hand rows that are tied to a lot.
            var lotonhand = Query<LotOnhand>().Where(p => p.ItemId == itemId && p.LotId > 0);
            if (keyword.IsNotEmpty())
            {
                lotonhand = lotonhand.Join<Lot>((a, b) => a.LotId == b.Id && b.LotAtt04.Contains("%" + keyword + "%"));
            }
            var entitlyOptions = new EagerLoadOptions();
            entitlyOptions.LoadWith(LotOnhand.LotProperty);
            // Only the LotAtt04 values are read, without paging, so every matching row is loaded.
            var item = lotonhand.Select(s => s.Lot.LotAtt04).ToList<string>((PagingInfo)null);
            // Blank and null values are removed and duplicates merged. For example, ["A", "", "A",
            // null, "B"] becomes ["A", "B"].
            var data = item.Where(s=>s!=null && s!="").Distinct().ToList();
            EntityList<LotAtt04ViewModel> models = new EntityList<LotAtt04ViewModel>();
            data.ForEach(e =>
            {
                models.Add(new LotAtt04ViewModel { LotAtt04 = e });
            });
            return models;
        }

            /// <summary>
        /// 分配包装查询：未取消时返回出货单未分配完的明细物料在发货仓的可用库存，取消时返回已分配给该单的库存
        /// </summary>
        /// <param name="criteria">分配包装查询条件</param>
        public virtual EntityList<PackingOnhandViewModel> GetPackingOnhandViewModel(PackingOnhandCritreia criteria)
        {
            var models = new EntityList<PackingOnhandViewModel>();
            // An unknown bill number returns an empty list rather than throwing.
            var so = Query<ShippingOrder>().Where(p => p.No == criteria.BillNo).FirstOrDefault();
            if (so == null) return models;
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            if (criteria.IsCancelQuery == true)
            {
                // On a cancel query, only assignments with a positive AssignQty are used. Their
                // on-hand ids are de-duplicated before the lookup.
                var assigns = so.ShippingOrderAssignList.Where(p => p.AssignQty > 0).ToList();
                var ids = assigns.Select(p => p.LotLpnOnhandId).Distinct().ToList();
                if (!ids.Any()) return models;
                var onhands = Query<LotLpnOnhand>().Where(p => ids.Contains(p.Id)).ToList(null, elo);
                foreach (var onhand in onhands)
                {
                    // Qty is the total assigned from this on-hand row to the order. Two
                    // assignments of 3 and 5 on the same row give a Qty of 8.
                    models.Add(ToPackingOnhandViewModel(onhand, assigns.Where(p => p.LotLpnOnhandId == onhand.Id).Sum(p => p.AssignQty)));
                }
                return models;
            }
            // 未分配完的明细
            var itemIds = so.ShippingOrderDetailList.Where(p => p.ExpectQty > p.AssignQty).Select(p => p.ItemId).Distinct().ToList();
            // Here an item counts as open when ExpectQty > AssignQty, without subtracting
            // CancelQty as SetQueryBillNo does. No open items means an empty result.
            if (!itemIds.Any()) return models;
            // Stock is taken only from the order's shipping warehouse, skipping rows with State 1
            // or no available quantity. Qty is then the full AvailableQty of each row.
            var list = Query<LotLpnOnhand>().Where(p => p.WarehouseId == so.ShippingWareHouseId && itemIds.Contains(p.ItemId) && p.AvailableQty > 0 && (int)p.State != 1)
                .ToList(null, elo);
            foreach (var onhand in list)
            {
                models.Add(ToPackingOnhandViewModel(onhand, onhand.AvailableQty));
            }
            return models;
        }

        /// <summary>
        /// Copies the item, location, lot, LPN and project fields from the on-hand row. Qty comes
        /// from the caller: either the assigned total or the available quantity.
        /// </summary>
        private static PackingOnhandViewModel ToPackingOnhandViewModel(LotLpnOnhand onhand, decimal qty)
        {
            return new PackingOnhandViewModel
            {
                LotLpnOnhandId = onhand.Id,
                ItemId = onhand.ItemId,
                ItemCode = onhand.ItemCode,
                ItemName = onhand.ItemName,
                StorageLocationId = onhand.StorageLocationId,
                StorageLocationCode = onhand.StorageLocationCode,
                LotCode = onhand.LotCode,
                Lpn = onhand.Lpn,
                ProjectNo = onhand.ProjectNo,
                Qty = qty
            };
        }

    }
}
