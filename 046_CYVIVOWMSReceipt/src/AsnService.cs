/*
 * Receipt-side service logic for ASN orders: it maps inspection results to an on-hand stock state,
 * picks a put-away location for a detail line or a disk record, builds put-away task data, rolls
 * line states or delivery quantities up into the ASN header state, finds or creates a lot, and
 * sums return quantities with a SQL query. CreateAsnDetailTask wraps CreateTaskCollectData and the
 * detail overload of GetLocation. Both GetLocation overloads call GetOnhandState and the
 * on-shelves strategy controller. They also write a chosen storage location back onto the records
 * sharing the same LPN, so later calls reuse it instead of asking the strategy again.
 * UpdateAsnState only reads line states and delivery quantities, so it has to run after those
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Packages;
using CYVIVO.WCS.Commom;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Strategy;
using System.Reflection;
using CYVIVO.Core.Enums;
using Microsoft.Extensions.Logging;
using CYVIVO.DataSync;
using StockTrans = CYVIVO.Inventory.Transactions.StockTrans;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        private const string OverCancelTimeLimitStr = "超过取消时间限制";
        /// <summary>
        /// Data-access objects for the ASN header and its child records; being readonly, each can
        /// only be assigned in a constructor or initializer.
        /// </summary>
        private readonly AsnDao _asnDao;
        private readonly AsnDetailDao _asnDetailDao;
        private readonly AsnSnDao _asnSnDao;
        private readonly AsnDiskDao _asnDiskDao;
        private readonly AsnDeliveryDetailDao _asnDeliveryDetailDao;
        //若有新增Dao对象，构造函数里需要增加对象的实例化
        private readonly AsnScheduleDao _asnScheduleDao;
        /// <summary>
        /// Composite format string with a single {0} placeholder for the ASN id.
        /// </summary>
        private const string AsnIdNotExistMsg = "ASN不存在[Id={0}]";

        /// <summary>
        /// Maps inspection data to the stock state used for put-away and task data. A null result
        /// always gives Blocked, whatever the process mode. Qualified gives Normal. Any other
        /// result gives Normal only when the process mode is DueIn or Virtual, and Uncommitted
        /// otherwise. Example: a non-qualified result with a null process mode gives Uncommitted.
        /// </summary>
        public virtual OnhandState GetOnhandState(InspectionResult? result, ProcessMode? processMode)
        {
            if (result.HasValue)
            {
                //自动检验合格
                if (result.Value == InspectionResult.Qualified)
                {
                    return OnhandState.Normal;
                }
                //免检
                if (processMode.HasValue && (processMode.Value == ProcessMode.DueIn || processMode.Value == ProcessMode.Virtual))
                {
                    return OnhandState.Normal; //免检为合格
                }
                return OnhandState.Uncommitted;
            } //未检验
            return OnhandState.Blocked;
        }


        /// <summary>
        /// Resolves the put-away target for a whole detail line. It tries the line's own planned
        /// location first, then the planned location of another line on this ASN with the same LPN,
        /// and only then the on-shelves strategy. A StorageLocation result is stored as the plan. A
        /// Station or StationGroup result is returned without being stored.
        /// </summary>
        public virtual DataEntity GetLocation(Asn asn, AsnDetail asnDtl)
        {
            DataEntity location = null;
            var onShelvesCtrl = AppRuntime.Service.Resolve<CYVIVO.WMS.Strategy.OnShelvesController>();
            // Stays null unless the strategy runs for a real LPN; it then decides whether the
            // whole LPN group gets the new plan at the end.
            List<double> sameLpnDtlIds = null;
            //拿同一批次的ASN数量判断是否打散
            var sameLpnAsnDetails = asn.AsnDetailList.Where(p => p.Lpn == asnDtl.Lpn);
            if (asnDtl.PlanStorageLocationId.HasValue)
            {
                location = asnDtl.PlanStorageLocation;
            }
            else
            {
                var IsNeedGetLocation = false;
                // An LPN of "*" is treated like an empty one, so such lines never borrow a
                // location from other lines.
                if (asnDtl.Lpn.IsNotEmpty() && asnDtl.Lpn != "*")//同一批次拿之前上架走的库位
                {
                    // Excludes the current line by Id and only considers lines that already hold a
                    // planned location.
                    var existAsnDetail =
                        asn.AsnDetailList.FirstOrDefault(
                            p => p.Id != asnDtl.Id && p.Lpn == asnDtl.Lpn && p.PlanStorageLocationId.HasValue);
                    if (existAsnDetail != null)
                    {
                        location = existAsnDetail.PlanStorageLocation;
                    }
                    else
                    {
                        IsNeedGetLocation = true; //没拿到同批次之前上架库位，需要获取库位
                    }
                }
                else
                {
                    IsNeedGetLocation = true;
                }
                //没拿到货位需要计算
                if (IsNeedGetLocation)
                {
                   
                    // Line whose item, attributes and receive location describe the request; it
                    // defaults to the current line.
                    var onshelvesAsnDetail = asnDtl;
                    if (asnDtl.Lpn.IsNotEmpty() && asnDtl.Lpn != "*")
                    {
                        sameLpnDtlIds = sameLpnAsnDetails.Select(p => p.Id).ToList();
                        if (sameLpnDtlIds.Count > 1)
                        {
                            // With several lines on one LPN, the line with the lowest item code
                            // stands for the group, so every line of that LPN gets a result
                            // computed from the same representative.
                            onshelvesAsnDetail = sameLpnAsnDetails.OrderBy(p => p.Item.Code).FirstOrDefault();
                        }
                    }
                    // True when at most one line has exactly this Lpn value. For an empty or "*"
                    // LPN this still counts every line with the same value, so two blank-LPN lines
                    // give false.
                    var IsSingleOnhand = sameLpnAsnDetails.Select(p => p.Id).Distinct().Count() <= 1;
                    // The lot is looked up from the current line's Lot code, not from the
                    // representative line's.
                    var lot = AppRuntime.Service.Resolve<LotController>()
                        .GetLot(asnDtl.Lot);
                    // Qty is the current line's ActualQty, and .Value throws
                    // InvalidOperationException when it is null. The item, stock state, LPN and
                    // source location come from the representative line.
                    var onShelvesPara = new OnShelvesParam
                    {
                        Warehouse = asn.Warehouse,
                        OrderType = asn.OrderType,
                        Transaction = asn.Transaction,
                        Shipper = asn.Shipper,
                        Item = onshelvesAsnDetail.Item, 
                        ItemExtProp = onshelvesAsnDetail.ItemExtProp,
                        ProjectNo = asn.ProjectNo,
                        TaskNo = asn.TaskNo,
                        OnhandState = GetOnhandState(onshelvesAsnDetail.InspectionResult, onshelvesAsnDetail.QuaInspectionProcess),
                        FromLot = lot,
                        Lpn = onshelvesAsnDetail.Lpn,
                        FromLocationId = onshelvesAsnDetail.ReceiveStorageLocationId,
                        Qty = asnDtl.ActualQty.Value,
                        ItemPackageRule = onshelvesAsnDetail.ItemPackageRule,
                        BillNo = asn.No,
                        RouteFromAddr = onshelvesAsnDetail.ReceiveStorageLocation.Routeway != null ? asnDtl.ReceiveStorageLocation.Routeway.Code : asnDtl.ReceiveStorageLocation.Code, //当存在巷道时，需要获取巷道编码
                        FromAddr = onshelvesAsnDetail.ReceiveStorageLocation.Code,
                        IsSingleOnhand=IsSingleOnhand,
                    };
                    var rt = onShelvesCtrl.GetResult(onShelvesPara);
                    location = rt;
                }
            }
            // Only a storage location is kept as the plan. The group update runs only when the
            // strategy was called for an LPN shared by more than one line, because sameLpnDtlIds
            // is null otherwise.
            if (location is StorageLocation) //设置该批次下的所有货位
            {
                asnDtl.PlanStorageLocationId = location.Id;
                if (sameLpnDtlIds != null && sameLpnDtlIds.Count > 1)
                {
                    // The ids came from this same query, so every line in the LPN group receives
                    // the location.
                    sameLpnAsnDetails.Where(p => sameLpnDtlIds.Contains(p.Id)).ForEach(p =>
                    {
                        p.PlanStorageLocationId = location.Id;
                    });
                }
            }
            return location;
        }

        /// <summary>
        /// 获取库位
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtl"></param>
        /// <param name="asnDisk"></param>
        /// <param name="instructData">上位指令数据</param>
        /// <param name="fromAddr">指定上架起始地址（可为空）</param>
        /// <returns></returns>
        public virtual DataEntity GetLocation(Asn asn, AsnDetail asnDtl,AsnDisk asnDisk, InstructRequestData instructData=null,string fromAddr=null, bool isGetAsnDtlPlanLoc = true)
        {
            // Disk-level variant of the lookup, with the same order of preference, but grouping by
            // AsnDisk LPN. When isGetAsnDtlPlanLoc is false, the detail line's planned location is
            // skipped and the disk-level lookup always runs. Here any non-empty LPN, including
            // "*", is grouped. fromAddr and instructData only shape the strategy request; they are
            // ignored when an existing plan is reused.
            DataEntity location = null;
            var onShelvesCtrl = AppRuntime.Service.Resolve<CYVIVO.WMS.Strategy.OnShelvesController>();
            List<double> sameLpnDtlIds = null;
            //拿同一批次的ASN数量判断是否打散
            var sameLpnAsnDisks = asn.AsnDiskList.Where(p=>p.Lpn==asnDisk.Lpn);
            if (isGetAsnDtlPlanLoc && asnDtl.PlanStorageLocationId.HasValue)
            {
                location = asnDtl.PlanStorageLocation;
            }
            else
            {
                var IsNeedGetLocation = false;
                if (asnDisk.Lpn.IsNotEmpty() )//同一批次拿之前上架走的库位
                {
                    // Another disk with the same LPN and a planned location decides the result, so
                    // all disks of one LPN end up in the same place.
                    var existAsnDisk =
                        asn.AsnDiskList.FirstOrDefault(
                            p => p.Id != asnDisk.Id && p.Lpn == asnDisk.Lpn && p.PlanStorageLocationId.HasValue);
                    if (existAsnDisk != null)
                    {
                        location = existAsnDisk.PlanStorageLocation;
                    }
                    else
                    {
                        IsNeedGetLocation = true; //没拿到同批次之前上架库位，需要获取库位
                    }
                }
                else
                {
                    IsNeedGetLocation = true;
                }
                //没拿到货位需要计算
                if (IsNeedGetLocation)
                {
                    var onshelvesAsnDetail = asnDtl;
                    // Starts true and turns false only when the LPN group spans more than one
                    // detail line; several disks of one line sharing an LPN still count as single.
                    bool IsSingleOnhand = true;
                    if (asnDisk.Lpn.IsNotEmpty())
                        sameLpnDtlIds = sameLpnAsnDisks.Select(p => p.AsnDetailId).Distinct().ToList();
                    if (sameLpnDtlIds != null && sameLpnDtlIds.Count > 1)
                    {
                        IsSingleOnhand = false;
                        // The representative is the detail line with the lowest item code among
                        // the group's distinct AsnDetailIds.
                        onshelvesAsnDetail = asn.AsnDetailList.Where(p => sameLpnDtlIds.Contains(p.Id)).OrderBy(p => p.Item.Code).FirstOrDefault();
                    }
                    
                    // Unlike the detail overload, the lot here comes from the representative line.
                    var lot = AppRuntime.Service.Resolve<LotController>()
                        .GetLot(onshelvesAsnDetail.Lot);
                    // Qty, LPN and source location come from the disk. The source is its
                    // AdviseStorageLocation, and the routeway code is preferred for RouteFromAddr
                    // when a routeway exists.
                    var onShelvesPara = new OnShelvesParam
                    {
                        Warehouse = asn.Warehouse,
                        OrderType = asn.OrderType,
                        Transaction = asn.Transaction,
                        Shipper = asn.Shipper,
                        Item = onshelvesAsnDetail.Item,
                        ItemExtProp = onshelvesAsnDetail.ItemExtProp,
                        ProjectNo = asn.ProjectNo,
                        TaskNo = asn.TaskNo,
                        OnhandState = GetOnhandState(onshelvesAsnDetail.InspectionResult, onshelvesAsnDetail.QuaInspectionProcess),
                        FromLot = lot,
                        Lpn = asnDisk.Lpn,
                        FromLocationId = asnDisk.AdviseStorageLocationId,
                        Qty = asnDisk.Qty,
                        ItemPackageRule = onshelvesAsnDetail.ItemPackageRule,
                        BillNo = asn.No,
                        RouteFromAddr = asnDisk.AdviseStorageLocation.Routeway!=null? asnDisk.AdviseStorageLocation.Routeway.Code:asnDisk.AdviseStorageLocation.Code, //当存在巷道时，需要获取巷道编码
                        FromAddr = asnDisk.AdviseStorageLocation.Code,
                        IsSingleOnhand=IsSingleOnhand,
                    };
                    // A caller-supplied start address replaces only FromAddr; RouteFromAddr keeps
                    // the value derived from the disk.
                    if (fromAddr.IsNotEmpty())
                    {
                        onShelvesPara.FromAddr = fromAddr;
                    }
                    // Weight and dimensions from the instruction data are copied only when
                    // present; absent values leave the parameter's own defaults.
                    if (instructData != null)
                    {
                        if (instructData.Weight.HasValue)
                            onShelvesPara.Weight = instructData.Weight.Value;
                        if (instructData.Height.HasValue)
                            onShelvesPara.Height = instructData.Height.Value;
                        if (instructData.Width.HasValue)
                            onShelvesPara.Width = instructData.Width.Value;
                        if (instructData.Length.HasValue)
                            onShelvesPara.Length = instructData.Length.Value;
                    }
                    var rt = onShelvesCtrl.GetResult(onShelvesPara);
                    location = rt;
                }
            }
            // Stores the plan on this disk and, for a group spanning several lines, on every disk
            // with the same LPN whose detail id is in the group. The detail line's
            // PlanStorageLocationId is left untouched here.
            if (location is StorageLocation) //设置该批次下的所有货位
            {
                asnDisk.PlanStorageLocationId = location.Id;
                if (sameLpnDtlIds!=null && sameLpnDtlIds.Count>1) 
                {
                    var gp = asn.AsnDiskList.Where(p => p.Lpn == asnDisk.Lpn && sameLpnDtlIds.Contains(p.AsnDetailId));
                    gp.ForEach(p =>
                    {
                        p.PlanStorageLocationId = location.Id;
                    });
                }
            }
            return location;
        }

        /// <summary>
        /// Fills the transaction header for one detail line: bill ids and numbers, the shipper code
        /// as storer, the project and task numbers, and the stock state. TransactionId.Value throws
        /// InvalidOperationException when the ASN has no transaction.
        /// </summary>
        public virtual TaskCollectData CreateTaskCollectData(Asn asn, AsnDetail asnDtl)
        {
            TaskCollectData tskCollect = new TaskCollectData();
            tskCollect.BaseTransactionData.OrderType = asn.OrderType;
            tskCollect.BaseTransactionData.TransactionId = asn.TransactionId.Value;
            tskCollect.BaseTransactionData.BillId = asn.Id;
            tskCollect.BaseTransactionData.BillNo = asn.No;
            tskCollect.BaseTransactionData.BillDetailId = asnDtl.Id;
            tskCollect.BaseTransactionData.BillDetailNo = asnDtl.LineNo;
            tskCollect.BaseTransactionData.Remark = asnDtl.Remark;
            tskCollect.BaseTransactionData.StorerCode = asn.ShipperCode;
            tskCollect.BaseTransactionData.ProjectNo = asn.ProjectNo;
            tskCollect.BaseTransactionData.TaskNo = asn.TaskNo;
            //待检收货不执行上架和CC扣账，合格先去掉检验后续分开策略
            tskCollect.BaseTransactionData.OnhandState = AppRuntime.Service.Resolve<AsnService>().GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess); 
            tskCollect.Item = asnDtl.Item;
            tskCollect.BaseTransactionData.TaskLevel = TaskLevel.ASN;
            return tskCollect;
        }

        /// <summary>
        /// Builds a put-away task for a whole detail line: one StockTrans keyed by the detail Id,
        /// moving from the receive location with the LPN unchanged. passQty replaces the quantity
        /// only when it is greater than zero; null or zero falls back to ActualQty. Example:
        /// passQty 0 with ActualQty 12 gives a quantity of 12.
        /// </summary>
        public virtual TaskCollectData CreateAsnDetailTask(Asn asn, AsnDetail asnDtl, Lot lot, decimal? passQty = null)
        {
            Dictionary<double, StockTrans> dic = new Dictionary<double, StockTrans>();
            TaskCollectData tskCollect = CreateTaskCollectData(asn, asnDtl);
            tskCollect.ItemExtProp = asnDtl.ItemExtProp;
            tskCollect.ItemExtPropName = asnDtl.ItemExtPropName;
            StockTrans stockTrans = new StockTrans()
            {
                FromLocationId = asnDtl.ReceiveStorageLocationId,
                FromLpn = asnDtl.Lpn,
                ToLpn = asnDtl.Lpn,
                Qty = passQty > 0 ? passQty.Value : asnDtl.ActualQty.Value
            };
            // Besides returning a target, this call stores a chosen storage location on the line
            // and, if the strategy ran, on its LPN group.
            var location = GetLocation(asn, asnDtl);
            // A storage location becomes ToLocationId. A station or station group is passed as a
            // suggested station code instead, with ToLocationId left unset. Any other result sets
            // neither.
            if (location is StorageLocation)
            {
                 stockTrans.ToLocationId = location.Id;
            }
            else if (location is Station)
            {
                tskCollect.SuggestToStation = location.GetProperty(Station.CodeProperty);
            }
            else if (location is StationGroup)
            {
                tskCollect.SuggestToStation = location.GetProperty(StationGroup.CodeProperty);
            }
            // The dictionary holds exactly one entry, keyed by the detail line's Id.
            dic.Add(asnDtl.Id, stockTrans);
            tskCollect.operationType = OperationType.Normal;
            tskCollect.StockTransList = dic;
            tskCollect.Lot = lot;
            return tskCollect;
        }

        /// <summary>
        /// Applies the same rollup as the single-ASN overload to each ASN in the list. Cancelled
        /// lines are dropped before either strategy sees them.
        /// </summary>
        public virtual void UpdateAsnState(List<Asn> asnList)
        {
            asnList.ForEach(asn =>
            {
                var asnDetails = asn.AsnDetailList.Where(q => q.AsnState != AsnState.Cancel).ToList();
                if (asn.IsEnableDelivery)
                {
                    UpdateAsnStateByDelivery(asn, asnDetails);
                }
                else
                {
                    UpdateAsnStateByDetail(asn, asnDetails);
                }
            });
        }

        public virtual void UpdateAsnState(Asn asn)
        {
            //根据ASN单的分送明细Qty、取消Qty和ASN明细的状态判断  收货单状态
            var asnDetails = asn.AsnDetailList.Where(q => q.AsnState != AsnState.Cancel).ToList();
            if (asn.IsEnableDelivery)
            {
                UpdateAsnStateByDelivery(asn, asnDetails);
            }
            else
            {
                UpdateAsnStateByDetail(asn, asnDetails);
            }
        }

        /// <summary>
        /// Quantity-driven rollup, with totals taken only from delivery rows whose AsnId matches.
        /// If everything expected is cancelled, the state is Cancel. An open remainder with nothing
        /// received gives Audit, and an open remainder with some receipt gives PartCollect.
        /// Otherwise the line states decide. With no delivery rows all totals are zero, so the ASN
        /// becomes Cancel. Example: expect 10, receive 4, cancel 2 leaves 4 open with receipts, so
        /// PartCollect.
        /// </summary>
        private void UpdateAsnStateByDelivery(Asn asn, List<AsnDetail> asnDetails)
        {
            var asnDeliveryDetailList = asn.AsnDeliveryDetailList;
            var totalExpectQty = asnDeliveryDetailList.Where(p => p.AsnId == asn.Id).Sum(t => t.ExpectQty);
            var totalReceiveQty = asnDeliveryDetailList.Where(p => p.AsnId == asn.Id).Sum(t => t.ReceiveQty);
            var totalCancelQty = asnDeliveryDetailList.Where(p => p.AsnId == asn.Id).Sum(t => t.CancelQty);
            //当前的ASN分送明细Qty全都被取消
            if (totalExpectQty == totalCancelQty)
            {
                asn.AsnState = AsnState.Cancel;
            }
            //当前的ASN分送明细计划Qty全都没有收货并且安排了计划
            else if (totalExpectQty - totalReceiveQty - totalCancelQty > 0 && totalReceiveQty == 0)
            {
                asn.AsnState = AsnState.Audit;
            }
            //当前的ASN分送明细局部收货且剩余Qty安排了计划
            else if (totalExpectQty - totalReceiveQty - totalCancelQty > 0 && totalReceiveQty > 0)
            {
                asn.AsnState = AsnState.PartCollect;
            }
            else
            {
                // Reached when the remainder is zero or negative. With no active lines the header
                // keeps its current state.
                if (asnDetails.Count == 0)
                {
                    return;
                }
                // maxState relies on the declared order of AsnState values. The count of distinct
                // line states is above 1 when lines are at different stages.
                var maxState = asnDetails.Max(t => t.AsnState);
                var state = asnDetails.Select(t => t.AsnState).Distinct().Count();
                //当前的ASN分送明细Qty全都收货
                if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 &&
                    maxState == AsnState.Collect)
                {
                    asn.AsnState = AsnState.Collect;
                }
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state > 1 &&
                         maxState == AsnState.Inspection)
                {
                    // These branches need a zero remainder and some receipt. A negative remainder,
                    // for example from over-receipt, matches none of them except the
                    // PartQuaInspection test below, and otherwise leaves the header unchanged.
                    asn.AsnState = AsnState.PartInspection;
                }
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state == 1 &&
                         maxState == AsnState.Inspection)
                {
                    asn.AsnState = AsnState.Inspection;
                }
                else if ((totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state > 1 &&
                          maxState == AsnState.QuaInspection) || maxState == AsnState.PartQuaInspection)
                {
                    // The test after || has no quantity check, so any line in PartQuaInspection
                    // wins once the earlier branches have failed.
                    asn.AsnState = AsnState.PartQuaInspection;
                }
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state == 1 &&
                         maxState == AsnState.QuaInspection)
                {
                    asn.AsnState = AsnState.QuaInspection;
                }
                //当前的ASN分送明细Qty全都收货并且对有的做了转上架，剩余的Qty未转上架
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 &&
                         maxState == AsnState.PartGrounding)
                {
                    // A partial put-away on any line dominates, even when the other lines share a
                    // single state.
                    asn.AsnState = AsnState.PartGrounding;
                }
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state > 1 &&
                         maxState == AsnState.Grounding)
                {
                    asn.AsnState = AsnState.PartGrounding;
                }
                else if (totalExpectQty - totalReceiveQty - totalCancelQty == 0 && totalReceiveQty > 0 && state == 1 &&
                         maxState == AsnState.Grounding)
                {
                    asn.AsnState = AsnState.Grounding;
                }
            }
        }

        /// <summary>
        /// State-driven rollup using the highest active line state and the number of distinct
        /// states. With no active lines the state is Cancel. A single distinct state is copied as
        /// it is, while several distinct states with a maximum of Collect, Inspection,
        /// QuaInspection or Grounding give the partial variant. Example: lines in Collect and
        /// Grounding give maximum Grounding with two states, so PartGrounding. A maximum matching
        /// no branch leaves the header unchanged.
        /// </summary>
        private void UpdateAsnStateByDetail(Asn asn, List<AsnDetail> asnDetails)
        {
            if (asnDetails.Count == 0)
            {
                asn.AsnState = AsnState.Cancel;
                return;
            }
            var maxState = asnDetails.Max(t => t.AsnState); //拿最大状态
            var state = asnDetails.Select(t => t.AsnState).Distinct().Count();
            //当前的ASN明细状态是Audit
            if (maxState == AsnState.Audit)
            {
                asn.AsnState = AsnState.Audit;
            }
            //当前的ASN明细状态是PartCollect
            else if (maxState == AsnState.PartCollect)
            {
                asn.AsnState = AsnState.PartCollect;
            }
            //当前的ASN明细有多行并且最大状态是Collect
            else if (state > 1 && maxState == AsnState.Collect)
            {
                asn.AsnState = AsnState.PartCollect;
            }
            //当前的ASN明细只有一行并且最大状态是Collect
            else if (state == 1 && maxState == AsnState.Collect)
            {
                asn.AsnState = AsnState.Collect;
            }
            //当前的ASN明细有多行并且最大状态是Inspection
            else if (state > 1 && maxState == AsnState.Inspection)
            {
                asn.AsnState = AsnState.PartInspection;
            }
            //当前的ASN明细只有一行并且最大状态是Inspection
            else if (state == 1 && maxState == AsnState.Inspection)
            {
                asn.AsnState = AsnState.Inspection;
            }
            //当前的ASN明细有多行并且最大状态是QuaInspection
            else if ((state > 1 && maxState == AsnState.QuaInspection) || maxState == AsnState.PartQuaInspection)
            {
                asn.AsnState = AsnState.PartQuaInspection;
            }
            //当前的ASN明细只有一行并且最大状态是QuaInspection
            else if (state == 1 && maxState == AsnState.QuaInspection)
            {
                asn.AsnState = AsnState.QuaInspection;
            }
            //当前的ASN明细状态是PartGrounding
            else if (maxState == AsnState.PartGrounding)
            {
                asn.AsnState = AsnState.PartGrounding;
            }
            //当前的ASN明细多行状态是Grounding
            else if (state > 1 && maxState == AsnState.Grounding)
            {
                asn.AsnState = AsnState.PartGrounding;
            }
            //当前的ASN明细一行的状态是Grounding
            else if (state == 1 && maxState == AsnState.Grounding)
            {
                asn.AsnState = AsnState.Grounding;
            }
        }

        /// <summary>
        /// 获取批次
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="isGetNewLot">是否重新获取批次</param>
        /// <returns></returns>
        public virtual Lot InsertLot(AsnDetail asnDetail,bool isGetNewLot=true)
        {
            // Returns the existing lot for the line's lot code, or creates and saves a new one
            // from the line's attributes. When isGetNewLot is false the lookup is skipped, so a
            // new lot is always created. An existing lot whose code is not "LotDefault" must carry
            // the same item and extension property name, otherwise ValidationException is thrown.
            Lot lot = null;
            if (isGetNewLot)
            {
                lot = AppRuntime.Service.Resolve<LotController>().GetLot(asnDetail.Lot);
            }
            if (lot == null)
            {
                lot = new Lot();
                lot.Code = asnDetail.Lot;
                // The new lot's quantity starts from ExpectQty, not from ActualQty.
                lot.Qty = asnDetail.ExpectQty;
                lot.ItemId = asnDetail.ItemId;
                lot.ItemExtPropName = asnDetail.ItemExtPropName;
                lot.LotAtt01 = asnDetail.LotAtt01;
                lot.LotAtt02 = asnDetail.LotAtt02;
                // LotAtt03 takes the line's CollectDate rather than a LotAtt03 value.
                lot.LotAtt03 = asnDetail.CollectDate;
                lot.LotAtt04 = asnDetail.LotAtt04;
                lot.LotAtt05 = asnDetail.LotAtt05;
                lot.LotAtt06 = asnDetail.LotAtt06;
                lot.LotAtt07 = asnDetail.LotAtt07;
                lot.LotAtt08 = asnDetail.LotAtt08;
                lot.LotAtt09 = asnDetail.LotAtt09;
                lot.LotAtt10 = asnDetail.LotAtt10;
                lot.LotAtt11 = asnDetail.LotAtt11;
                lot.LotAtt12 = asnDetail.LotAtt12;
                lot.AsnDetailId = asnDetail.Id;
                lot.ItemExtProp = asnDetail.ItemExtProp;
                var asn = asnDetail.Asn;
                // The storer code is the shipper's code unless the ASN has no shipper or the
                // line's IsReturnSourceLot is true, in which case it is empty; a null flag counts
                // as not set.
                if (asn.ShipperId != null && asnDetail.IsReturnSourceLot != true)
                {
                    //货主
                    lot.StorerCode = asn.Shipper.Code;
                }
                else
                {
                    lot.StorerCode = "";
                }
                lot.SupplierId = asn.SupplierId;
                lot.AsnNo = asnDetail.Asn.No;
                // The lot is saved before returning, so later lookups by this code find it and
                // take the validation path instead.
                RepositoryFactory.Save(lot);
                return lot;
            }
            // The item and extension check applies only to lots found by lookup; lots created
            // above return earlier.
            if (lot.Code != "LotDefault" && (lot.ItemId != asnDetail.ItemId || lot.ItemExtPropName!=asnDetail.ItemExtPropName)) 
            {
                throw new ValidationException("物料生产批次[{0}]已经被其他物料+物料扩展属性占用".L10nFormat(lot.Code));
            }
            return lot;
        }



        /// <summary>
        /// 获取退料单总数量
        /// </summary>
        /// <returns></returns>
        public virtual decimal GetAsnReturnQty(string orderNo,string lineNo)
        {
            // Sums the quantity booked against one order line for the current inventory org,
            // counting only non-phantom rows. It adds the actual quantity of detail rows in one
            // set of states. It adds the expected quantity of detail rows in another set of states
            // whose ASN has is_enable_delivery '0'. It adds expected minus cancelled quantity of
            // delivery rows whose ASN has is_enable_delivery '1' and asn_state not 2. Table names
            // come from entity metadata.
            var asndetailMeta = RepositoryFactory.Find<AsnDetail>().EntityMeta;
            var asnddeliveryMeta = RepositoryFactory.Find<AsnDeliveryDetail>().EntityMeta;
            var tableasndetail = asndetailMeta.TableMeta.TableName;
            var tableasndddetail = asnddeliveryMeta.TableMeta.TableName;
            using (var db = DbAccesserFactory.Create("WMS"))
            {
                // Single quotes in orderNo and lineNo are doubled before they go into the string
                // literals; a null argument formats as an empty string.
                var sql =string.Format( @"select sum(a.qty) as returnQty from(
                select sum(t.actual_qty) as qty from {2} t
                where t.order_no = '{0}' and t.order_line_no = '{1}' and t.asn_state in (4, 6, 8, 9, 10)
                and t.IS_PHANTOM = 0 and t.inv_org_id={4}
                union all
                select sum(t.expect_qty)  from {2} t
                where t.order_no = '{0}' and t.order_line_no = '{1}' and t.asn_state in (0, 1, 3)
                and exists(select 1 from asn b where b.id = t.asn_id and b.is_enable_delivery = '0' and b.IS_PHANTOM = 0 and b.inv_org_id={4})
                and t.IS_PHANTOM = 0 and t.inv_org_id={4}
                union all
                select sum(t.expect_qty - t.CANCEL_QTY) from {3} t
                where t.SHIPPING_ORDER_NO = '{0}' and t.SO_DETAIL_LINE_NO = '{1}'
                and exists(select 1 from asn b where b.id = t.asn_id and b.is_enable_delivery = '1' and b.asn_state != 2 and b.IS_PHANTOM = 0 and b.inv_org_id={4})
                and t.IS_PHANTOM = 0 and t.inv_org_id={4}
                )a",orderNo?.Replace("'", "''"),lineNo?.Replace("'", "''"),tableasndetail,tableasndddetail,AppRuntime.InvOrg);
                // The outer SUM always yields one row. When no inner row matches it is NULL, which
                // reads as DBNull with an empty ToString, so the method returns 0.
                var ret = db.ExecuteDataTable(sql);
                if (ret.Rows.Count > 0)
                {
                    var str = ret.Rows[0][0].ToString();
                    if (str.IsNotEmpty())
                    {
                        return decimal.Parse(str);
                    }
                    return 0;
                }
                return 0;
            }
        }

    }
}
