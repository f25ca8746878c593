using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Common;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.EventMessages;
using CYVIVO;
using CYVIVO.WMS.Labels;
using CYVIVO.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.WMS.INV.Interfaces.Dtos;
using CYVIVO.Core.Common;
using CYVIVO.LES;
using CYVIVO.LES.Interface;
using CYVIVO.LES.STO;
using CYVIVO.Inventory.Reserve.Executes;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Recheck.Common.Services;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Picking;
using CYVIVO.Domain;
using CYVIVO.WMS.Picking.Interfaces;
using CYVIVO.WMS.Preallocate.Services;
using CYVIVO.WMS.Preallocate;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Piles.Dtos;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Data;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Commom;
using CYVIVO.NOEnums.Inventory;
using CYVIVO.NOEnums.Errors;
using CYVIVO.NOEnums.Pickup;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.INV.Trans.Dtos;
using PackingLabel = CYVIVO.WMS.INV.Allocate.PackingLabel;
using PackingLabelEx = CYVIVO.WMS.Common.PackingLabelEx;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
         /// <summary>
         /// Writes a manual pick for the given requirements inside one "WMS" transaction scope.
         /// Nothing is kept unless every step runs through to ts.Complete().
         /// </summary>
         private void SubmitManualPick(InventoryAllocate allocate, List<Requirement> dtls, EntityList<LotLpnOnhand> onhands
                    , EntityList<StorageLocation> locs, EntityList<InventoryAllocateSn> sns, List<SubmitMunualPickData> datas,bool isAutoUnBind)
        {
           
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var allocateTransCtl = AppRuntime.Service.Resolve<AllocateTransactionController>();
            var _pileService = AppRuntime.Service.Resolve<PileController>();
            var requirementIds = dtls.Select(p => p.Id).ToList();
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<Requirement>().Where(l => requirementIds.Contains(l.Id)).Execute();

                var dtlIds = new List<double>();
                var accumulatedIvtCollectDataList = new List<InvCollectData>();
                var invAllocateDtlList = new List<InventoryAllocateDetail>();

                var employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                //构建标签与库位的关系
                var labelSnLocationDatas = datas.SelectMany(p => p.Sns).ToList();
                var snNos = labelSnLocationDatas.Select(p => p.No).Distinct().ToList();
                var labelSnLocationList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snNos);

                //更新库存包箱表
                var linesideWhIds = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓").Select(o => o.Id).ToList();

                // Only SNs whose label sits in a line-side warehouse are affected. Labels with no
                // warehouse are skipped before the cast.
                var linesideScanLabels = labelSnLocationList.Where(p => p.WarehouseId != null && linesideWhIds.Contains((double)p.WarehouseId)).Select(p => p.Sn).ToList();
                if (linesideScanLabels.Count() > 0)
                {
                    // The label updates run in batches of 1000 to keep each IN list bounded.
                    linesideScanLabels.SplitDataExecute(sons =>
                    {
                        // Line-side labels are consumed by the pick, so their remaining quantity
                        // is set to zero.
                        DB.Update<ItemLabel>().Set(p => p.RemainQty, 0).Where(p => sons.Contains(p.Label)).Execute();
                    }, 1000);
                }
                //自动解绑
                if(isAutoUnBind)
                {
                    var scanNos = labelSnLocationDatas.Select(p => p.ScanNo).Distinct().ToList();
                    // Only labels that are bound to a package are selected. That means a non-empty
                    // package number and a packing type above zero.
                    var labelExs = Query<PackingLabelEx>().Where(
                                p => scanNos.Contains(p.No)
                                && p.PackageNo != string.Empty
                                && p.PackageNo != null && p.PackingTypeId > (double?)0).ToList();
                    // Label ids are grouped by their package label, so each package is unbound
                    // with a single call.
                    var labelExDic = new Dictionary<double, List<double>>();
                    labelExs.ForEach(l =>
                    {
                        if (labelExDic.Keys.Contains((double)l.PackageLabelId))
                        {
                            labelExDic[(double)l.PackageLabelId].Add(l.Id);
                        }
                        else
                        {
                            labelExDic[(double)l.PackageLabelId] = new List<double>();
                            labelExDic[(double)l.PackageLabelId].Add(l.Id);
                        }
                    });
                    foreach (var LabelId in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[LabelId], false);
                    }
                }

                //目标仓库
                var dtlLocationWhId = allocate.TargetWHId;
                // For a transfer order, target locations are looked up in the source warehouse,
                // not the target warehouse.
                if (allocate.OrderType == OrderType.Transfer)
                    dtlLocationWhId = allocate.SourceWHId;
                foreach (var requirement in dtls)
                {
                    //扫描需求下的所有库存
                    var submitOnhands = datas.Where(p => p.RequirementId == requirement.Id).SelectMany(p => p.Onhands).ToList();
                    foreach (var onhandData in submitOnhands)
                    {
                        // The next line number is recomputed on every pass because the detail list
                        // grows inside this loop. Existing LineNo values must parse as integers.
                        // For example, lines 1, 2 and 5 give a new line 6, and the line after that
                        // is 7.
                        var max = allocate.InventoryAllocateDetailList.Count > 0 ? allocate.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo)) : 0;
                        var onhand = onhands.FirstOrDefault(t => t.Id == onhandData.OnhandId);
                        var invallocatDtl = new InventoryAllocateDetail
                        {
                            LineNo = (max + 1).ToString(),
                            AssignQty = onhandData.PickingQty,
                            ProjectNo = onhand.ProjectNo,
                            TaskNo = onhand.TaskNo,
                            StorerCode = onhand.StorerCode,
                            ItemId = onhand.ItemId,
                            LotId = onhand.LotId,
                            LotLpnOnhandId = onhand.Id,
                            AvailableQty = onhand.AvailableQty,
                            InventoryAllocateId = allocate.Id,
                            ItemExtProp = onhand.ItemExtProp,
                            ItemExtPropName = onhand.ItemExtPropName,
                            AllocateState = AllocateState.Confirm,//按照业务描述赋值。
                            SourceStorageLocationId = onhand.StorageLocationId,
                            Lpn = onhand.Lpn,
                            OnhandState = onhand.State,
                            TargetLocation = locs.FirstOrDefault(l => l.Code == onhandData.TargetLocCode &&
                                                l.WarehouseId == dtlLocationWhId),
                            TargetLpn = onhandData.TargetLpn,
                            RequirementId=requirement.Id,
                            SourceKey = requirement.SourceKey,
                        };
                        invallocatDtl.GenerateId();
                        allocate.InventoryAllocateDetailList.Add(invallocatDtl);
                       
                        invAllocateDtlList.Add(invallocatDtl);
                        dtlIds.Add(invallocatDtl.Id);
                        // Allot transactions are only collected here. They are posted together
                        // after the loop.
                        accumulatedIvtCollectDataList.Add(AddAllotInvCollectData(allocate, invallocatDtl, invallocatDtl.AssignQty, TransactionType.Allot, employee));

                        //更新标签与库位的关联关系
                        var labelSnNoList = labelSnLocationList.Where(t => t.ItemId == onhand.ItemId
                                                                    && t.ItemExtProp == onhand.ItemExtProp
                                                                    && t.Lot == onhand.LotCode
                                                                    && t.StorerCode == onhand.StorerCode
                                                                    && t.ProjectNo == onhand.ProjectNo
                                                                    && t.TaskNo == onhand.TaskNo
                                                                    && t.OnhandState == onhand.State).Select(t => t.Sn).ToList();
                        if (labelSnNoList.Any())
                        {
                            // An SN is linked to this detail only if its label matches the
                            // onhand's item, extended property, lot, storer, project, task and
                            // state, and it was also submitted under this requirement. This keeps
                            // SNs from being shared across requirements.
                            var requirementNoList = datas.Where(p => p.RequirementId == requirement.Id).SelectMany(p => p.Sns).Select(p => p.No).Distinct().ToList();

                            sns.Where(t => labelSnNoList.Contains(t.SN) && requirementNoList.Contains(t.SN))
                                .ForEach(t =>
                                {
                                    t.InventoryAllocateDetailId = invallocatDtl.Id;
                                    t.LineNo = invallocatDtl.LineNo;
                                });
                        }
                    }
                }

                allocateTransCtl.AllotInvTransaction(accumulatedIvtCollectDataList);
                //更新需求已分配量及状态
                if (allocate.RequirementList.Count > 0)
                {
                    // Closed requirements are left untouched.
                    allocate.RequirementList.Where(p => requirementIds.Contains(p.Id) && p.AllocateState != AllocateState.Close).ForEach(require =>
                    {
                        // The allotted quantity is recomputed from all confirmed and finished
                        // detail lines of the requirement, including earlier picks. It is not just
                        // the quantity added in this call.
                        var requirementDtls = allocate.InventoryAllocateDetailList.Where(p => (p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Finish) && (p.RequirementId) == require.Id).ToList();
                        //计算已分配量
                        decimal assignedQty = requirementDtls.Sum(c => c.AssignQty);
                        require.AllottedQty = assignedQty;
                        //更新拣货需求状态：
                        allocateCtl.UpdateRequirementState(require);
                    });
                }
                //更新拣配单状态
                allocate.AllocateState = allocateCtl.UpdateInvAllocateState(allocate);
                // The order is saved before the SNs. Both saves must come before the write-back,
                // events and allocation steps below.
                RepositoryFactory.Save(allocate);
                RepositoryFactory.Save(sns);
                //执行需求反写
                if (allocate.RequirementList.Any())
                {
                    // Only requirements that this pick brought to Finish are written back.
                    var requirementIs = allocate.RequirementList.Where(p => requirementIds.Contains(p.Id) && p.AllocateState == AllocateState.Finish).Select(p => p.Id).ToList();
                    allocateCtl.UpdateAllotReqDtlData(allocate, requirementIs, false);
                }

                // Piles are refreshed for every distinct non-empty LPN among the validated
                // onhands.
                var allotLots = onhands.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
                _pileService.UpdatePiles(allotLots, allocate.No, BusinessType.Allot);
                allocateCtl.FinishAllocateEvent(allocate, invAllocateDtlList, sns);
                //执行预配关联。
                allocateCtl.ExecuteAllocateDetail(dtlIds, allocate, false);
                ts.Complete();
            }
        }
        /// <summary>
        /// Entry point. It loads the allocation order and validates locations, lots, onhands and
        /// SNs in that order, then hands the validated sets to the overload that writes them.
        /// </summary>
        private void SubmitManualPick(List<SubmitMunualPickData> datas, bool isAutoUnBind)
        {
           var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            //拣配单。
            var billId = datas.FirstOrDefault().BillId;
            var requirementIds = datas.Select(p => p.RequirementId).Distinct().ToList();
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(InventoryAllocate.RequirementListProperty);
            eagerLoad.LoadWithViewProperty();
            var allocate = allocateCtl.GetInventoryAllocate(billId, eagerLoad);
            // Requirement ids that are not on this allocation order are dropped here and never
            // reach the write step.
            var requirements = allocate.RequirementList.Where(p => requirementIds.Contains(p.Id)).ToList();
            var submitOnhands = datas.SelectMany(p => p.Onhands).ToList();
            //目标库位集合
            var locs = ValidateLoc(allocate, requirements, submitOnhands);
            
            ValidateLot(requirements, submitOnhands);
            //库存集合
            var onhands = ValidateOnhand(allocate, requirements, submitOnhands);
            //SN集合。
            var sns = ValidateSn(requirements, onhands,datas);
            SubmitManualPick(allocate, requirements, onhands, locs, sns, datas, isAutoUnBind);
        }
    }
}
