/*
 * Records a manual pick against a stock transfer (allocate) order inside one "WMS" transaction
 * scope. It resolves the scanned labels' SNs and locations, zeroes the remaining quantity of
 * labels held in line-side warehouses, and can unbind package labels. It then builds one confirmed
 * detail per picked onhand, links the matching SNs to it and posts the collected inventory
 * transactions in one call. Requirement quantities and states are recalculated before the order
 * state, then the order and SNs are saved. Piles, the finish event and allocation of the new
 * details run last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Labels;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.WMS.Labels;


namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
        /// <summary>
        /// 提交拣货信息
        /// </summary>
        private void SubmitManualPick(InventoryAllocate allocate, List<Requirement> dtls, EntityList<LotLpnOnhand> onhands
            , EntityList<StorageLocation> locs, EntityList<InventoryAllocateSn> sns, List<SubmitMunualPickData> datas, bool isAutoUnBind)
        {
            //业务类型：DB（调拨）
            //ALC-1006 账务事务级别(调拨) INVENTORY_TRANSACTIONS_ALLOCATE
            var invAllocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var transCtl = AppRuntime.Service.Resolve<AllocateTransactionController>();
            var pileCtl= AppRuntime.Service.Resolve<PileController>();

            //修改备料单子表执行数量
            List<double> requirementIds = dtls.Select(p => p.Id).ToList();
            // Everything through trans.Complete() runs inside this scope; an exception before that
            // line leaves the scope uncompleted when the using block disposes it.
            using (var trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<Requirement>().Where(l => requirementIds.Contains(l.Id)).Execute();
                // Ids of the details created here; after saving they are handed to
                // ExecuteAllocateDetail.
                List<double> detloetIds = new List<double>();
                List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                List<InventoryAllocateDetail> detailasd = new List<InventoryAllocateDetail>();
                //获取员工编号
                var empNo = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                // Flattens the scanned SNs of every submitted row so their label locations can be
                // fetched in one call.
                var scanLabelDatas = datas.SelectMany(p => p.Sns).ToList();
                var scanLabelNos = scanLabelDatas.Select(p => p.No).Distinct().ToList();
                var labelSnLocationDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(scanLabelNos);
                var warehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
                var linesideWhIds = warehouses.Select(p => p.Id).ToList();

                // Keeps only SNs whose label sits in a warehouse of the "线边仓" category; an SN with
                // no WarehouseId is skipped.
                var lineSideLabelSns = labelSnLocationDatas.Where(p => p.WarehouseId.HasValue&&linesideWhIds.Contains(p.WarehouseId.Value)).Select(p => p.Sn).ToList();
                if (lineSideLabelSns.Count() > 0)
                {
                    // For each list SplitDataExecute passes to the callback, sets RemainQty to 0
                    // on the item labels whose Label is in that list.
                    DataProcessEx.SplitDataExecute(lineSideLabelSns, sons =>
                    {
                        DB.Update<ItemLabel>().Set(p => p.RemainQty,0).Where(p => sons.Contains(p.Label)).Execute();
                    });
                }
                //自动解绑
                if (isAutoUnBind)
                {
                    var scanNos = scanLabelDatas.Select(p => p.ScanNo).Distinct().ToList();
                    // Only scanned labels with a non-empty PackageNo and a PackingTypeId above 0
                    // are unbound.
                    var labels = Query<PackingLabelEx>().Where(w =>scanNos.Contains(w.No) && w.PackageNo != "" && w.PackageNo !=null && w.PackingTypeId > 0).ToList();
                    
                    // Groups label ids by packing type and skips duplicate ids, so each type is
                    // unbound with one call.
                    var labelExDic = new Dictionary<double, List<double>>();
                    labels.ForEach(pl => {
                        if (labelExDic.ContainsKey(pl.PackingTypeId.Value))
                        {
                            if (!labelExDic[pl.PackingTypeId.Value].Contains(pl.Id))
                                labelExDic[pl.PackingTypeId.Value].Add(pl.Id);
                        }
                        else
                            labelExDic.Add(pl.PackingTypeId.Value, new List<double> { pl.Id });
                    });
                    foreach (var packingTypeId in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[packingTypeId],false);
                    }
                }

                //插库存费用明细事务 插账务
                var locationWhId = allocate.TargetWHId;
                // Target locations are looked up in the target warehouse, except for side-storage
                // returns, which use the source warehouse.
                if (allocate.OrderType == OrderType.SideStorageBack)
                    locationWhId = allocate.SourceWHId;
                foreach (var requirement in dtls)
                {
                    // Gathers every onhand picked for this requirement, across all submitted rows
                    // that carry its id.
                    var onhandDatas = datas.Where(p => p.RequirementId == requirement.Id).SelectMany(p => p.Onhands).ToList();
                    foreach (var onhandData in onhandDatas)
                    {
                        // Recomputed on each pass from the current details, so new lines number on
                        // from the highest existing one. With lines "1", "2" and "3" the next two
                        // get "4" and "5", and an empty list starts at "1". Every LineNo must
                        // parse as an integer.
                        var lineno = allocate.InventoryAllocateDetailList.Count > 0 ? allocate.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo)) : 0;
                        // Assumes each OnhandId in the submitted data is present in onhands;
                        // otherwise onhand is null and the property reads below throw.
                        var onhand = onhands.FirstOrDefault(t => t.Id==onhandData.OnhandId);
                        var invallocatDtl = new InventoryAllocateDetail();
                        invallocatDtl.GenerateId();
                        invallocatDtl.LineNo = (lineno + 1).ToString();
                        invallocatDtl.AssignQty = onhandData.PickingQty;
                        invallocatDtl.ProjectNo = onhand.ProjectNo;
                        invallocatDtl.TaskNo = onhand.TaskNo;
                        invallocatDtl.StorerCode = onhand.StorerCode;
                        invallocatDtl.ItemId = onhand.ItemId;
                        invallocatDtl.LotId = onhand.LotId;
                        invallocatDtl.LotLpnOnhandId = onhand.Id;
                        invallocatDtl.AvailableQty = onhand.AvailableQty;
                        invallocatDtl.InventoryAllocateId = allocate.Id;
                        invallocatDtl.ItemExtProp = onhand.ItemExtProp;
                        invallocatDtl.ItemExtPropName = onhand.ItemExtPropName;
                        // New details are created already confirmed, which makes them count toward
                        // the requirement's allotted quantity further down.
                        invallocatDtl.AllocateState = AllocateState.Confirm;
                        invallocatDtl.SourceStorageLocationId = onhand.StorageLocationId;
                        invallocatDtl.Lpn = onhand.Lpn;
                        invallocatDtl.OnhandState = onhand.State;
                        // Matched by location code within locationWhId; if nothing matches,
                        // TargetLocation is null.
                        invallocatDtl.TargetLocation = locs.FirstOrDefault(l =>l.Code==onhandData.TargetLocCode && l.WarehouseId == locationWhId);
                        invallocatDtl.TargetLpn = onhandData.TargetLpn;
                        invallocatDtl.RequirementId = requirement.Id;
                        invallocatDtl.SourceKey = requirement.SourceKey;
                        allocate.InventoryAllocateDetailList.Add(invallocatDtl);
                        detailasd.Add(invallocatDtl);
                        detloetIds.Add(invallocatDtl.Id);
                        // Collects one ALLOCATE transaction record per detail, using the picked
                        // quantity and the current employee code; the records are posted together
                        // after the loop.
                        invCollectDatas.Add(AddAllotInvCollectData(allocate, invallocatDtl, invallocatDtl.AssignQty, TransactionType.ALLOCATE, empNo));

                        //更新SN出库
                        var labelSnNoList = labelSnLocationDatas.Where(t => t.ItemId == onhand.ItemId
                        && t.ItemExtProp == onhand.ItemExtProp
                        && t.Lot == onhand.LotCode
                        && t.StorerCode == onhand.StorerCode
                        && t.ProjectNo == onhand.ProjectNo
                        && t.TaskNo == onhand.TaskNo
                        && t.OnhandState == onhand.State
                        ).Select(t => t.Sn).ToList();
                        if (labelSnNoList.Any())
                        {
                            // An SN is linked to this detail only if it matches the onhand and was
                            // also scanned for this requirement. When several onhands match, a
                            // later detail overwrites the link.
                            var requirementNoList = datas.Where(p => p.RequirementId == requirement.Id).SelectMany(p => p.Sns).Select(p => p.No).Distinct().ToList();
                            sns.Where(t => labelSnNoList.Contains(t.SN))
                                .Where(t => requirementNoList.Contains(t.SN))
                                .ForEach(t => { t.InventoryAllocateDetailId = invallocatDtl.Id; t.LineNo = invallocatDtl.LineNo; });
                        }
                    }

                }
                // Posts all accounting transactions from this submission in one call, before any
                // state is recalculated.
                transCtl.AllotInvTransaction(invCollectDatas);
                //更新备料单状态为：“已完成”
                if (allocate.RequirementList.Count > 0)
                {
                    // Only requirements in this submission that are not closed are recalculated.
                    allocate.RequirementList.Where(p => requirementIds.Contains(p.Id) && p.AllocateState != AllocateState.Close)
                        .ForEach(require =>
                        {
                            var inventoryAllocateDetails = allocate.InventoryAllocateDetailList.Where(p => (p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Finish) && p.RequirementId == require.Id).ToList();
                            // Allotted quantity is the total over every confirmed or finished
                            // detail of the requirement, not only the new ones: details of 5 and 3
                            // give 8.
                            var sumQty = inventoryAllocateDetails.Sum(c => c.AssignQty);
                            require.AllottedQty = sumQty;
                            //更新执行数量使其更新状态
                            invAllocateCtl.UpdateRequirementState(require);
                        }
                    );
                }
                //更新调拨单状态
                allocate.AllocateState = invAllocateCtl.UpdateInvAllocateState(allocate);
                // Persists the order together with the details added to its list in the loop.
                RepositoryFactory.Save(allocate);
                //更新SN
                RepositoryFactory.Save(sns);

                //更新备料的拣货数量
                if (allocate.RequirementList.Any())
                {
                    // Only requirements from this submission that reached Finish get their detail
                    // pick data updated.
                    var requirementList = allocate.RequirementList.Where(p => requirementIds.Contains(p.Id) && p.AllocateState == AllocateState.Finish).Select(p => p.Id).ToList();
                    invAllocateCtl.UpdateAllotReqDtlData(allocate, requirementList);
                }

                //更新线边容器
                var piles = onhands.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
                pileCtl.UpdatePiles(piles, allocate.No,BusinessType.InventoryAllocate);
                invAllocateCtl.FinishAllocateEvent(allocate, detailasd,sns);
                //拣货作为已完成，但未出库（in 出库单）
                //调拨单状态为“已确认、已完成”时，调用计算触发分配:
                //投入分配
                invAllocateCtl.ExecuteAllocateDetail(detloetIds, allocate, false);

                // Marks the scope complete so the work done through it is kept.
                trans.Complete();
            }
            
        }
    }
}
