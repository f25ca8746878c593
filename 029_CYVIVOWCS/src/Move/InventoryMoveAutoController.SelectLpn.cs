/*
 * Reads and writes the detail lines of an inventory move bill, one pallet (LPN) at a time.
 * GetInvMoveLotLpnOnhand narrows on-hand stock in automated, unlocked locations to the LPNs from
 * GetEffectLpns and folds it into one row per LPN. SaveMoveSelectLpnData takes such rows, fills
 * missing targets from each area's transit locations, checks that target locations are unique
 * against both the request and the existing lines, and writes one detail per on-hand row.
 * GetMoveDetailViewModels regroups the saved details by source LPN for display. The update, delete
 * and query methods act on a bill's lines by LPN, and MoveScanLpnLiKu checks a scanned pallet and
 * lists matching exit station groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;

using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Interfaces.datas;

namespace CYVIVO.WCS.Move
{
    public partial class InventoryMoveAutoController
    {
        /// <summary>
        /// Builds one display row per source LPN of the bill. State, locations, closing flag and
        /// warehouse come from the group's first line, and Qty is summed over the group. Example:
        /// LPN P1 with lines (item A, 5) and (item A, 3) gives one row with Qty 8 and ItemCode "A",
        /// because codes and names are de-duplicated before joining.
        /// </summary>
        public virtual EntityList<InventoryMoveDetailModel> GetMoveDetailViewModels(double moveId, PagingInfo pagingInfo)
        {
            var rst = new EntityList<InventoryMoveDetailModel>();

            var actionInevntoryptAction = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveDetailList(moveId);
            actionInevntoryptAction.GroupBy(p => p.SourceLpn).ForEach(p =>
            {
                var item = p.FirstOrDefault();
                var model = new InventoryMoveDetailModel();

                model.InvState = item.InvState;
                model.Qty = p.Sum(a => a.Qty);
                model.SourceLpn = p.Key;
                model.SourceLocation = item.SourceLocationCode;
                model.TargetLocation = item.TargetLocation;
                model.IsClosing = item.IsClosing;
                model.WarehouseId = item.InvMoveWarehouseId;
                model.ItemCode = string.Join(",", p.Select(f => f.ItemCode).Distinct().ToList());
                model.ItemName = string.Join(",", p.Select(f => f.ItemName).Distinct().ToList());

                rst.Add(model);
            });

            // The total count is the number of LPN groups, not the number of detail lines.
            rst.SetTotalCount(rst.Count());

            return rst;
        }



        /// <summary>
        /// Returns an empty list without querying when GetEffectLpns yields nothing or no LPN
        /// filter expression can be built.
        /// </summary>
        public virtual EntityList<SelectInvMoveLpnViewModel> GetInvMoveLotLpnOnhand(SelectInvMoveLpnViewModelCriteria criteria)
        {
            var effectLpns = GetEffectLpns(criteria);

            if (effectLpns.Count == 0)
                return new EntityList<SelectInvMoveLpnViewModel>();


            // Builds a Contains predicate over the distinct LPNs, applied to the Lpn property with
            // lambda parameter "x".
            var lpnFilter = ExpressionEx.CreateContainsExpression<LotLpnOnhand>(effectLpns.Distinct().ToList(), "x", "Lpn");

            if (lpnFilter == null)
                return new EntityList<SelectInvMoveLpnViewModel>();


            var queryer = Query<LotLpnOnhand>();
            queryer.Join<StorageLocation>((p, s) => p.StorageLocationId == s.Id);
            // Rows with no available quantity or with Lpn equal to "*" are never offered.
            queryer.Where(lpnFilter).Where(p => p.WarehouseId == criteria.WarehouseId && p.AvailableQty > 0 && p.Lpn != "*");
            // The joined location must be automated storage and must not be out-locked,
            // count-locked, backup or frozen.
            queryer.Where<StorageLocation>((p, s) => s.IsAutomatedStorage && !s.IsOutLock && !s.IsCountLock && !s.IsBackup && !s.IsFrozen);

            // Each optional criterion below narrows the query only when it is set or non-empty;
            // unset criteria leave it unfiltered.
            if (criteria.StorageLocationId.HasValue)
            {
                queryer.Where(p => p.StorageLocationId == criteria.StorageLocationId.Value);
            }
            if (criteria.LotCode.IsNotEmpty())
            {
                queryer.Where(p => p.Lot.Code == criteria.LotCode);
            }
            if (criteria.ItemId.HasValue)
            {
                queryer.Where(p => p.ItemId == criteria.ItemId.Value);
            }
            if (criteria.Lpn.IsNotEmpty())
            {
                queryer.Where(p => p.Lpn == criteria.Lpn);
            }
            if (criteria.StorerCode.IsNotEmpty())
            {
                queryer.Where(p => p.StorerCode == criteria.StorerCode);
            }
            if (criteria.TaskNo.IsNotEmpty())
            {
                queryer.Where(p => p.TaskNo == criteria.TaskNo);
            }
            if (criteria.ProjectNo.IsNotEmpty())
            {
                queryer.Where(p => p.ProjectNo == criteria.ProjectNo);
            }
            if (criteria.RowNo.HasValue)
            {
                queryer.Where<StorageLocation>((p, s) => s.RowNo == criteria.RowNo.Value);
            }
            if (criteria.ColumnNo.HasValue)
            {
                queryer.Where<StorageLocation>((p, s) => s.ColumnNo == criteria.ColumnNo.Value);
            }
            if (criteria.LayerNo.HasValue)
            {
                queryer.Where<StorageLocation>((p, s) => s.LayerNo == criteria.LayerNo.Value);
            }

            // View properties are loaded eagerly because the grouping below reads Item, Item.Unit,
            // StorageLocation and StorageLocation.Area.
            var lots = queryer.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
            var rst = new EntityList<SelectInvMoveLpnViewModel>();
            // One model per LPN. Unlike GetMoveDetailViewModels, codes, names and units are joined
            // without de-duplication, so two rows of item A give "A,A".
            lots.GroupBy(p => p.Lpn).ForEach(p =>
            {
                var item = p.FirstOrDefault();
                var model = new SelectInvMoveLpnViewModel();
                model.Lpn = item.Lpn;
                model.ItemCode = string.Join(",", p.Select(f => f.Item.Code));
                model.ItemName = string.Join(",", p.Select(f => f.Item.Name));
                model.UnitCode = string.Join(",", p.Select(f => f.Item.Unit.Code));
                model.InvState = item.State;

                // LpnQty is the sum of AvailableQty over every on-hand row of the pallet.
                model.LpnQty = p.Sum(a => a.AvailableQty);
                model.SourceLocationCode = item.StorageLocation.Code;
                model.SourceLocationType = item.StorageLocation.LibraryType;
                model.SourceLocationId = item.StorageLocationId;
                model.SourLocationInvTypeCode = item.StorageLocation.LibraryType.ToString();
                // The target is left null with type Virtual; SaveMoveSelectLpnData later fills a
                // null target from the area's transit location.
                model.TargetLocationId = null;
                model.TargetLocationType = LibraryType.Virtual;
                
                model.AreaId = item.StorageLocation.AreaId;
                model.AreaCode = item.StorageLocation.Area.Code;

                // With no area operation, OperationId is null and manual grounding defaults to
                // false; otherwise the operation is looked up again for its flag.
                model.OperationId = GetAreaOperation(model.AreaId)?.Id;
                model.IsAllowManualGrounding = model.OperationId == null ? false : GetAreaOperation(model.AreaId).IsAllowManualGrounding;
                model.RowNo = item.StorageLocation.RowNo;
                model.ColumnNo = item.StorageLocation.ColumnNo;
                model.LayerNo = item.StorageLocation.LayerNo;
                // LpnId holds the Id of the first on-hand row of the group.
                model.LpnId = item.Id;

                rst.Add(model);
            });

            rst.SetTotalCount(rst.Count);

            return rst;
        }


        /// <summary>
        /// 11.4保存选择LPNs数据 
        ///     如果目标库位没有传， 检查下架过渡库位
        ///     如果目标库位已有数据：先检查Lpn是否已经存在 
        /// </summary>
        /// <param name="models"></param>
        /// <param name="billId"></param>
        public virtual void SaveMoveSelectLpnData(List<SelectInvMoveLpnViewModel> models, double billId)
        {
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
          
            // A null or empty model list writes nothing.
            if (models != null && models.Count > 0)
            {

                //填充指定下架库位的下架库位（拆分出来，做为指定下架库位）
                var iflist = models.Where(f => !f.TargetLocationId.HasValue).ToList();
                if (iflist.Count > 0)
                {
                    // The area operations are keyed by StorageAreaId; ToDictionary throws if two
                    // operations share an area.
                    var opdics = warehouseCtl.GetStorageAreaOperations(iflist.Select(f => f.AreaId).Distinct().ToList()).ToDictionary(p => p.StorageAreaId);
                    iflist.ForEach(f =>
                       {
                           var opEntity = opdics.GetValue(f.AreaId);

                           // Manual grounding sends the pallet to the area's up-transit location,
                           // otherwise to its down-transit location. A missing operation or
                           // transit location aborts with a validation error. The models are
                           // changed in place.
                           if (f.IsAllowManualGrounding)
                               f.TargetLocationId = opEntity?.UpTransitLocationId;
                           else
                               f.TargetLocationId = opEntity?.DownTransitLocationId;
                           if (f.TargetLocationId == null)
                               throw new ValidationException("库区没有维护上下架过渡库位".L10N());
                           f.TargetLocationType = LibraryType.Virtual;
                       });
                }


                var lpns = models.Select(f => f.Lpn).ToList();
                // On-hand stock is looked up only in the first model's warehouse.
                var warehouseId = models.First().WarehouseId;

                var targetLocationIds = models.Where(f => f.TargetLocationType == LibraryType.Store)
                    .Select(f => f.TargetLocationId).Distinct().ToList();
                // Store targets must be distinct within the request. Example: three Store models
                // targeting 10, 10 and 11 give 2 distinct ids against a count of 3, so the save is
                // rejected.
                if (targetLocationIds.Count != models.Count(f => f.TargetLocationType == LibraryType.Store))
                    throw new ValidationException("不能将2个或以上LPN移动到到同一个非虚拟的目标库位".L10N());


                // Only pallets that are fully available (Qty equals AvailableQty) and not frozen
                // are loaded. A model whose Lpn is not in this list is rejected below with a
                // validation message.
                var onhandList = Query<LotLpnOnhand>().Where(p => p.AvailableQty > 0 && p.Qty == p.AvailableQty && lpns.Contains(p.Lpn) && p.WarehouseId == warehouseId && p.State != OnhandState.Frozen).ToList();

                var inventoryMoveDtls = new EntityList<InventoryMoveDetail>();
                int lineNo = 1;
                var oldDetails = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveDetailList(billId);
                if (oldDetails.Count > 0)
                {
                    lineNo = oldDetails.Max(p => int.Parse(p.LineNo));

                    //保证一开始，就不会出现Lpn相同，移动数据到一样的库位上
                    if (oldDetails.Any(p => models.Any(f => f.Lpn == p.SourceLpn)))
                        throw new ValidationException("当前选择的LPN已存在".L10N());

                    // Store targets already used by this bill's lines are collected, so that a new
                    // LPN cannot share a Store location with an earlier one.
                    var tarDics = oldDetails.Where(f => f.TargetLocationType == LibraryType.Store)
                        .Select(f => f.TargetLocationId).Distinct().ToDictionary(p => p);
                    if (targetLocationIds.Any(f => tarDics.ContainsKey(f.Value)))
                        throw new ValidationException("目标库位已有数据，不能将2个或以上LPN移动到到同一个非虚拟的目标库位".L10N());
                }
                // One detail line is written per onhand row of each selected pallet, with that
                // row's AvailableQty as its quantity.
                models.ForEach(p =>
                {
                    // A pallet with no qualifying on-hand row aborts the whole call. Nothing is
                    // written, because the single save happens only after every model passes.
                    var items = onhandList.Where(x => x.Lpn == p.Lpn).ToList();
                    if (items.Count == 0)
                        throw new ValidationException("[{0}]没有可移动的库存".L10nFormat(p.Lpn));
                    items.ForEach(item =>
                    {
                    lineNo++;

                    var inventoryMoveDtl = new InventoryMoveDetail();
                    inventoryMoveDtl.ItemId = item.ItemId;
                    inventoryMoveDtl.Qty = item.AvailableQty;
                    inventoryMoveDtl.UnitId = item.UnitId;
                    inventoryMoveDtl.LotId = item.LotId;
                    inventoryMoveDtl.StorerCode = item.StorerCode;
                    inventoryMoveDtl.LineNo = lineNo.ToString();

                    // The bill's warehouse comes from the model, and the source warehouse comes
                    // from the on-hand row.
                    inventoryMoveDtl.InvMoveWarehouseId = p.WarehouseId;
                    inventoryMoveDtl.SourceWarehouseId = item.WarehouseId;

                    inventoryMoveDtl.SourceLocationId = item.StorageLocationId;
                    inventoryMoveDtl.SourceLpn = p.Lpn;
                    inventoryMoveDtl.LotLpnOnhandId = item.Id;
                    inventoryMoveDtl.SourceLpnType = LibraryType.Pile;
                    inventoryMoveDtl.OnhandState = item.State;
                    inventoryMoveDtl.TargetLocationId = p.TargetLocationId;
                    inventoryMoveDtl.TargetLocationType = p.TargetLocationType;

                    inventoryMoveDtl.InventoryMoveId = billId;

                    inventoryMoveDtls.Add(inventoryMoveDtl);
                    });
                });

                // All new detail lines are saved together, only after every validation above has
                // passed.
                RepositoryFactory.Save(inventoryMoveDtls);
            }
        }


        /// <summary>
        /// Sets the target on every line of this LPN in the bill; TargetLocationType is left
        /// unchanged.
        /// </summary>
        public virtual void UpdateTargetLocation(double billId, string lpn, double locationId)
        {
            DB.Update<InventoryMoveDetail>()
                .Where(p => p.InventoryMoveId == billId && p.SourceLpn == lpn)
                .Set(p => p.TargetLocationId, locationId).Execute();
        }


        public virtual void DeleteMoveDetails(double billId, List<string> lpns)
        {
            // Only lines whose InvState is Normal are deleted; lines in any other state stay on
            // the bill.
            DB.Delete<InventoryMoveDetail>().Where(p => p.InventoryMoveId == billId && lpns.Contains(p.SourceLpn) && p.InvState == InvState.Normal).Execute();
        }



        public virtual EntityList<InventoryMoveDetail> GetInventoryMoveDetails(double billId, List<string> lpns)
        {
            // Returns every line of the bill whose source LPN is in the list, with view properties
            // loaded.
            return Query<InventoryMoveDetail>().Where(p => p.InventoryMoveId == billId && lpns.Contains(p.SourceLpn))
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }


        public virtual LpnMoveLiKuData MoveScanLpnLiKu(double warehouseId, string lpn)
        {
            var rst = new LpnMoveLiKuData();
            // The check runs before the pile lookup and receives the result object, an empty
            // string and the LPN; its return value feeds the on-hand data below.
            var data = MoveScanLpnLiKuCheck(warehouseId, lpn, "", rst);

            var pile = AppRuntime.Service.Resolve<PileController>().GetPile(lpn);
            // A scanned LPN without a pile record is rejected.
            if (pile == null)
            {
                throw new ValidationException("[{0}]在垛表不存在".L10nFormat(lpn));
            }


            var PackOnhandDatas = AppRuntime.Service.Resolve<WMS.INV.Interfaces.InvFrozenController>().ReturnOnhandData(0, data);
            // Only exit station groups whose turnover box model code equals the pile's model are
            // offered, and the caller receives their codes.
            var stationGroups = AppRuntime.Service.Resolve<StationController>().GetStationGroups(warehouseId,
                             q =>
                             {
                                 q.Where(p => p.TurnoverBoxModel.Code == pile.Model);
                                 q.Where(p => p.StationGroupType == StationGroupType.Exit);
                             });


            rst.PackOnhandDatas = PackOnhandDatas;
            rst.Stations = stationGroups.Select(f => f.Code).ToList();

            return rst;
        }



    }
}
