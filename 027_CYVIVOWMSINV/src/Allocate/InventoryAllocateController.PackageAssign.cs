/*
 * Allocates inventory to requirement lines, using whole packages for serial-managed items, then
 * saves and confirms the allocation bills involved. AllotInvDtl splits each bill's chosen lines:
 * when the bill assigns by pack, serial items whose stock data has SerialModel 0 go to
 * AssignDtlPackage, and all other lines go to AssignDtl. AssignDtlPackage gathers the candidate
 * packages and the lot/LPN onhand, removes the bill's earlier details for those lines and starts
 * AssignPackage. AssignPackage places one package per call and recurses on the rest. One
 * PackingAssignData object is passed down the recursion and holds the per-line assignment
 * dictionary, the remaining packages and the location sort data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// Handles the package chosen by PackAssignSetDicData as all-or-nothing: either every row
        /// of it lands on a requirement line, or every change it made is undone. Each call then
        /// drops that package from PackageOnhands and recurses for lines that are still short.
        /// Recursion ends when no packages or no short lines remain.
        /// </summary>
        public virtual void AssignPackage(List<Requirement> dtls, PackingAssignData packingAssignData)
        {
            if(!packingAssignData.PackageOnhands.Any())
                return;

            var bill = dtls.FirstOrDefault().InventoryAllocate;
            // Locations, route list and sort data are built only on the first call; later
            // recursive calls reuse what is stored in packingAssignData.
            if(packingAssignData.LocSortData == null || packingAssignData.LocSortData.Count == 0)
            {
                 var stloIds = packingAssignData.PackageOnhands.Select(f => f.StorageLocationId).ToList();
                packingAssignData.Locs = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>()
                    .GetStorageLocations(stloIds, new EagerLoadOptions().LoadWithViewProperty()).ToList();

                 // The route key comes from the first location's warehouse and area code, so that
                 // single route is used to rank every location.
                 string strRouteway = "Routeway_" + packingAssignData.Locs.First().WarehouseCode + "_" + packingAssignData.Locs.First().AreaCode;
                packingAssignData.RouteList = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>().GetRouteList(strRouteway);

                 //生成货位的排序列表
                 packingAssignData.LocSortData = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>().PackassignGetStorageLocation(packingAssignData.Locs, packingAssignData.RouteList);
            }

             // The Key of the returned pair is the package number handled in this pass; only its
             // rows are processed below.
             var assignPackageNoData = AppRuntime.Service.Resolve<PackingLabelExController>().PackAssignSetDicData(packingAssignData);
            string assignPackageNo = assignPackageNoData.Key;
            var detailLists = new  EntityList<InventoryAllocateDetail>();

            var pkgOnhands = packingAssignData.PackageOnhands.Where(l => l.PackageNo == assignPackageNo).ToList();
            var breakLoop = false;
            // Holds an undo action for each AvailableQty decrement, so a partly placed package can
            // be rolled back.
            var restores = new List<Action>();
            // count is the number of package rows placed; breakLoop turns true only when count
            // reaches the package's row total.
            var count = 0;
            var pkgOnhandsTotal = pkgOnhands.Count();
            foreach(var pkgOnhand in pkgOnhands)
            {
                var lotLpnOnhand = AppRuntime.Service.Resolve<PackingLabelExController>().GetLotLpnOnhand(pkgOnhand, packingAssignData.Onhands);
                // A row without enough lot/LPN stock stops the whole package; count then stays
                // below the total and the package is rolled back.
                if(lotLpnOnhand == null || lotLpnOnhand.AvailableQty < pkgOnhand.Qty)
                    break;

                var requires = dtls.Where(p => p.ItemId == pkgOnhand.ItemId);
                var reqRedNum = 0;
                var reqTotal = requires.Count();
                var available = lotLpnOnhand.AvailableQty;

                foreach(var requireDtl in requires)
                {
                    reqRedNum += 1;
                    // The quantity the line already holds: what earlier packages put in the
                    // dictionary plus its AllottedQty.
                    var allocatedQty = (packingAssignData.DtlAssignDataDic.ContainsKey(requireDtl.Id) ? packingAssignData.DtlAssignDataDic[requireDtl.Id].Sum(p => p.AssignQty) : 0) + requireDtl.AllottedQty;

                    if(!CheckBillDetail(pkgOnhand, requireDtl))
                        continue;

                    // Full lines are passed over, except the last matching one, which can still
                    // take the row. For example, a last line needs 10, holds 10 and meets a row of
                    // 2: with AllowMore false, 12 > 10 and the row is skipped; with AllowMore
                    // true, it is taken.
                    if(reqRedNum != reqTotal && allocatedQty >= requireDtl.RequireQty)   //不是最后一个且需求数量满足条件则跳过
                        continue;

                    if(!packingAssignData.AllowMore && pkgOnhand.Qty + allocatedQty > requireDtl.RequireQty)
                        continue;

                    var assignPackageData = new AssignPackageData()
                    {
                        PackageNo = pkgOnhand.PackageNo,
                        AssignDtlNo = requireDtl.LineNo.ToString(),
                        AssignQty = pkgOnhand.Qty,
                    };

                    // Stock is reserved before the detail is created, and the lambda adds it back
                    // if the package later fails.
                    lotLpnOnhand.AvailableQty -= pkgOnhand.Qty;
                    restores.Add(() => lotLpnOnhand.AvailableQty += pkgOnhand.Qty);
                    // available is the lot/LPN quantity as read before this row's decrement;
                    // detailLists is only merged into the bill if the whole package is placed.
                    var detail = CreateAssignDetails(bill, requireDtl, lotLpnOnhand, assignPackageData, available, detailLists);

                    count += 1;
                    // Example: a package with rows A (5) and B (3) sets breakLoop once both are
                    // placed; if B finds no fitting line, count stays 1 and the package is undone.
                    if(count == pkgOnhandsTotal)
                        breakLoop = true;

                    assignPackageData.AssignSecondDtlNo = detail.LineNo;

                    if(packingAssignData.DtlAssignDataDic.ContainsKey(requireDtl.Id))
                    {
                        packingAssignData.DtlAssignDataDic[requireDtl.Id].Add(assignPackageData);
                    }else
                    {
                        packingAssignData.DtlAssignDataDic.Add(requireDtl.Id, new List<AssignPackageData>() {
                            assignPackageData
                        });
                    }
                    // Each row goes to exactly one line, the first that passes the checks.
                    break;
                }
            }

            // Commit on full placement; otherwise hand back every reservation and remove every
            // dictionary entry for this package, which can leave empty lists under their keys.
            if(breakLoop)
            {
                bill.InventoryAllocateDetailList.AddRange(detailLists);
            }else
            {
                restores.ForEach(r => r());
                packingAssignData.DtlAssignDataDic.Keys.ForEach(p => {
                    if(packingAssignData.DtlAssignDataDic[p].Any(t => t.PackageNo == assignPackageNo))
                    {
                        // Removes every assignment of this package from the line.
                        packingAssignData.DtlAssignDataDic[p].RemoveAll(t => t.PackageNo == assignPackageNo);
                    }
                }
                );
            }

             // Either way, this package is removed before recursing, so a package that could not
             // be placed is not tried again.
             if(packingAssignData.DtlAssignDataDic.Any())
             {
                // A line counts as short while the quantity assigned to it in the dictionary is
                // below RequireQty minus AllottedQty.
                var subDtl = dtls.Where(p => (packingAssignData.DtlAssignDataDic.ContainsKey(p.Id) ? packingAssignData.DtlAssignDataDic[p.Id].Sum(s => s.AssignQty) : 0) < p.RequireQty - p.AllottedQty).ToList();
                if(subDtl.Any())
                {
                   var packageOnhand = packingAssignData.PackageOnhands.Where(p => p.PackageNo != assignPackageNo).ToList();
                    packingAssignData.PackageOnhands = packageOnhand;
                    this.AssignPackage(subDtl, packingAssignData);
                }
            }else
            {
                // With nothing assigned yet, only lines where RequireQty still exceeds AllottedQty
                // are retried.
                var subDtl = dtls.Where(p => p.RequireQty - p.AllottedQty > 0).ToList();
                if(subDtl.Any())
                {
                   var packageOnhand = packingAssignData.PackageOnhands.Where(p => p.PackageNo != assignPackageNo).ToList();
                    packingAssignData.PackageOnhands = packageOnhand;
                    this.AssignPackage(subDtl, packingAssignData);
                }
            }
        }

        /// <summary>
        /// Finds packages for the serial lines of one bill, runs AssignPackage, enforces the
        /// no-partial rule and records a packing assignment for each package used. It throws a
        /// ValidationException when no package or lot/LPN stock is found.
        /// </summary>
        public virtual void AssignDtlPackage(InventoryAllocate bill, List<Requirement> serialDtls, bool isAllowLess = false, bool isAllowMore = false)
        {
            var packingLabelController = AppRuntime.Service.Resolve<PackingLabelExController>();
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
             // An empty project or task number is sent as "*" in the query parameters.
             var assignParams = serialDtls.Select(q => new AssignParam
             {
                  ItemId = q.ItemId,
                  WarehouseId = bill.SourceWHId,
                  AppointLotId = q.LotId,
                  LotCode = q.Lot?.Code,
                  AppointLpn = q.AppointLpn,
                  AppointStorageLocationId = q.AppointLocationId,
                  AppointStorageAreaId = q.StorageAreaId,
                  InvItemExtProp = q.ItemExtProp,
                  StorerCode = bill.ShipperCode,
                  ProjectNo = q.Project.IsNotEmpty() ? q.Project : "*",
                  TaskNo = q.AppointTaskNo.IsNotEmpty() ? q.AppointTaskNo : "*",
                  LotAtt01 = q.LotAtt01,
                  LotAtt02 = q.LotAtt02,
                  LotAtt03 = q.LotAtt03,
                  LotAtt04 = q.LotAtt04,
                  LotAtt05 = q.LotAtt05,
                  LotAtt06 = q.LotAtt06,
                  LotAtt07 = q.LotAtt07,
                  LotAtt08 = q.LotAtt08,
                  LotAtt09 = q.LotAtt09,
                  LotAtt10 = q.LotAtt10,
                  LotAtt11 = q.LotAtt11,
                  LotAtt12 = q.LotAtt12,
             }).ToList();
            var dtlItemIds = serialDtls.Select(p => p.ItemId).Distinct().ToList();
            // The first query only locates packages that hold stock matching the lines; the full
            // contents of those packages are loaded afterwards.
            var packingOnhands = packingLabelController.GetPackingOnhandView(bill.SourceWHId, assignParams, true, true, null);
             if(packingOnhands.Count == 0)
                 throw new ValidationException("没找到包装库存数据".L10N());

             var lotLpnOnhands = onhandController.GetLotLpnOnhands(bill.SourceWHId, assignParams, null);
             if(lotLpnOnhands.Count == 0)
                 throw new ValidationException("没找到包装库存数据".L10N());

            var packingOnhandPkg = packingOnhands.Select(p => p.PackageNo).Distinct().ToList();
            if(packingOnhandPkg.Any())
             {
                var packageOnhands = packingLabelController.GetPackingOnhandView(packingOnhandPkg);
                 // A package holding any item not on these lines is dropped, so only packages
                 // whose every item is requested remain candidates.
                 var notExistItemPkgNo = packageOnhands.Where(p => !dtlItemIds.Contains(p.ItemId)).Select(p => p.PackageNo).Distinct().ToList();

                 var existPkgNos = packingOnhandPkg.Except(notExistItemPkgNo).ToList();
                 var totalPackingOnhands = packageOnhands.Where(p => existPkgNos.Contains(p.PackageNo)).ToList();
                 var dtlAssignDataDic = new Dictionary<double, List<AssignPackageData>>();

                 var dtlIds = serialDtls.Select(p => p.Id).ToList();
                 // The bill's existing details for these lines are removed before assigning, so
                 // the new package details take their place.
                 var assignedDtls = bill.InventoryAllocateDetailList.Where(a => a.RequirementId > 0 && dtlIds.Contains(a.RequirementId.Value)).ToList();
                 assignedDtls.ForEach(t => bill.InventoryAllocateDetailList.Remove(t));
                 // LocSortData is left unset so the first AssignPackage call builds it;
                 // dtlAssignDataDic is the same instance that is read after the call returns.
                 var assignData = new PackingAssignData
                 {
                      AllowLess = isAllowLess,
                      AllowMore = isAllowMore,
                      DtlAssignDataDic = dtlAssignDataDic,
                      FirstAssgin = true,
                      ItemIds = serialDtls.Select(f => f.ItemId).Distinct().ToList(),
                      Onhands = lotLpnOnhands,
                      PackageOnhands = totalPackingOnhands
                 };
                this.AssignPackage(serialDtls, assignData);

                 if(dtlAssignDataDic.Any())
                 {
                     // Only lines with a dictionary entry are checked; a line that received no
                     // package at all does not throw here.
                     if(!isAllowLess)
                     {
                         foreach(var dtl in serialDtls)
                         {
                             if(dtlAssignDataDic.ContainsKey(dtl.Id))
                             {
                                var assginQty = dtlAssignDataDic[dtl.Id].Sum(p => p.AssignQty);
                                 if(assginQty + dtl.AllottedQty < dtl.RequireQty)
                                     throw new ValidationException("包装库存不足，不允许部分分配".L10N());
                             }
                         }
                     }

                     var submitPacks = new List<PackAssignData>();
                     // One record is created per distinct assigned package, tied to the bill
                     // number, with state Effected.
                     dtlAssignDataDic.SelectMany(p => p.Value).Select(p => p.PackageNo).Distinct().ForEach(p => {
                         var subdt = new PackAssignData { 
                             PackageNo = p, OrderNo = bill.No,
                             EntityType = typeof(InventoryAllocate).FullName, 
                             State = PackageState.Effected,
                             LastState = PackageState.Effected
                         };
                        submitPacks.Add(subdt);
                     });
                     if(submitPacks.Any())
                          AppRuntime.Service.Resolve<PackingLabelAssignController>().CreatePackingAssign(submitPacks, TransType.PackingLabelReceipt);
                 }
             }
        }

        /// <summary>
        /// Allocates the selected requirement lines of each bill, splitting them between package
        /// assignment and AssignDtl, then saves all bills and confirms the ones collected in
        /// confirmIds.
        /// </summary>
        public virtual void AllotInvDtl(EntityList<InventoryAllocate> invAllocates, List<double> requireIds, bool isAllowLess = false, bool isAllowMore = false)
        {
            // invAvailDic is the same instance passed to AssignDtl for every bill in the loop.
            var invAvailDic = new Dictionary<double, decimal>();
             var confirmIds = new List<double>();
            foreach(var invAlloc in invAllocates)
            {
                var dtls = invAlloc.RequirementList.Where(q => requireIds.Contains(q.Id)).ToList();
                if(!dtls.Any())
                    continue;

                var dtlSerialItemIds = new List<double>();

                var isAssign = false;

                 // In pack mode isAssign is always true, so the bill is confirmed whenever any of
                 // its lines is handled; otherwise the warehouse extension flag decides.
                 if(invAlloc.IsAssignByPack)
                {
                    isAssign = true;
                        var noMaterialInfoItemIds = dtls.Select(p => p.ItemId).Distinct().ToList();

                        var itemStock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(noMaterialInfoItemIds, null);

                        // 序列号-序列号(必须物料管理) 才走包装分配
                        if(itemStock.Any(p => p.IsSerialNumber == true && p.SerialModel == 0))
                        {
                            // Only items flagged as serial numbered with SerialModel 0 go through
                            // package assignment.
                            var stockItemIds = itemStock.Where(p => p.IsSerialNumber == true && p.SerialModel == 0).Select(p => p.ItemId).Distinct().ToList();
                            dtlSerialItemIds = noMaterialInfoItemIds.Where(p => stockItemIds.Contains(p)).ToList();
                            var serialDtls = dtls.Where(p => dtlSerialItemIds.Contains(p.ItemId)).ToList();
                            if(serialDtls.Any())
                            {
                                confirmIds.Add(invAlloc.Id);
                                this.AssignDtlPackage(invAlloc, serialDtls, isAllowLess, isAllowMore);
                            }
                        }
                }else
                {
                     var wareHouseExt = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(invAlloc.SourceWHId);
                    isAssign = wareHouseExt.IsAssign;
                }

                // Outside pack mode, dtlSerialItemIds stays empty, so every selected line goes to
                // AssignDtl.
                var noSerialDtls = dtls.Where(p => !dtlSerialItemIds.Contains(p.ItemId)).ToList();
                if(noSerialDtls.Any())
                {
                    AssignDtl(invAlloc, noSerialDtls, invAvailDic, isAllowLess);
                    if(isAssign && !confirmIds.Contains(invAlloc.Id))
                        confirmIds.Add(invAlloc.Id);
                }
            }

            // All bills are saved before ConfirmInvAllocateDatas is called with the ids collected
            // above.
            RepositoryFactory.Save(invAllocates);
            
            if(confirmIds.Count > 0)
                this.ConfirmInvAllocateDatas(confirmIds.Distinct().ToList());
        }
    }
}
