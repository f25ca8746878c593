/*
 * Checks manually submitted pick rows against a shipping order before the pick is applied,
 * covering storage locations, lots and on-hand stock, and throws a ValidationException on the
 * first rule that fails. Each method loads the entities it needs in one batch by distinct code or
 * id. It then walks the submitted rows and finds each row's order detail by SoDtlId. Lot and
 * on-hand checks each come as a pair, one for SubmitOnhandData and one for
 * SubmitSparePartOnhandData, with the same logic. The loaded lists are returned to the caller. The
 * on-hand lists carry AvailableQty values that validation has already raised by confirmed
 * assignment quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using System.ServiceModel;
using CYVIVO.ShipPlan;
using CYVIVO.EventMessages.Common;
using CYVIVO.EventMessages.WMS.Shipment;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    ///     发货相关的服务
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// Loads every source and target location code given in the rows and rejects unknown,
        /// frozen or disabled ones. It then checks each row's source against the detail's appointed
        /// area, location and LPN, and checks that the target is a focus staging location. It
        /// returns all loaded locations, both sources and targets.
        /// </summary>
        private EntityList<StorageLocation> ValidateLoc(double warehouseId, List<ShippingOrderDetail> dtls, List<SubmitSparePartOnhandData> onhandDatas)
        {
            var controller = Service.Resolve<WarehouseController>();
            //原库位
            var sourceLocCodes = onhandDatas.Select(p => p.SourceLocCode).Distinct().ToList();
            var targetLocCodes = onhandDatas.Select(p => p.TargetLocCode).Distinct().ToList();
            // A code used as both source and target is queried once. For example, sources {A,B}
            // and targets {B,C} give {A,B,C}, so three locations are expected back.
            var locCodes = sourceLocCodes.Union(targetLocCodes).Distinct().ToList();
            var storageLocations = controller.GetEffectiveLocations(warehouseId, locCodes);
            if (locCodes.Count != storageLocations.Count)
            {
                // The missing codes are those requested codes that match no Code in the returned
                // locations. All of them are listed in one message.
                var warn = locCodes.Except(storageLocations.Select(t => t.Code).Distinct().ToList());
                throw new ValidationException("库位[{0}]不存在".FormatArgs(string.Join(",", warn)));
            }
            //过滤是否冻结
            if (storageLocations.Any(p => p.IsFrozen || p.Area.IsFrozen || p.Warehouse.IsFrozen))
            {
                // A location counts as frozen if the location itself, its area or its warehouse is
                // frozen. Every offending code is reported together.
                var unsafeStorageLocations = storageLocations.Where(p => p.IsFrozen || p.Area.IsFrozen || p.Warehouse.IsFrozen).Select(p => p.Code).ToList();
                throw new ValidationException("库位[{0}]已经冻结！".L10nFormat(string.Join(",", unsafeStorageLocations)));
            }
            //过滤是否禁用
            if (storageLocations.Any(p => p.State == State.Disabled))
            {
                var disableStorageLocations = storageLocations.Where(p => p.State == State.Disabled).Select(p => p.Code).ToList();
                throw new ValidationException("库位[{0}]已经禁用！".L10nFormat(string.Join(",", disableStorageLocations)));
            }
            //输出库位聚焦暂存
            var targetLocIds = storageLocations.Where(p => targetLocCodes.Contains(p.Code)).Select(p => p.Id).Distinct().ToList();
            // Operation records are fetched only for target locations, in one call. A target with
            // no record, or with IsFocus false, fails below with the same message.
            var storageLocationOperations = Service.Resolve<WarehouseController>().GetStorageLocationOperations(targetLocIds);
            //输出暂存库位(装车位),只支持发货暂存的库位
            foreach (var onhandData in onhandDatas)
            {
                var defaultLoc = storageLocations.FirstOrDefault(p => p.Code == onhandData.SourceLocCode);
                var targetLoc = storageLocations.FirstOrDefault(p => p.Code == onhandData.TargetLocCode);
                var detail = dtls.FirstOrDefault(p => p.Id == onhandData.SoDtlId);
                // Appointed area and location are optional, and null means no restriction. Only
                // the source location is checked against them.
                if (detail.AppointStorageAreaId != null && defaultLoc.AreaId != detail.AppointStorageAreaId.Value)
                {
                    throw new ValidationException("库位[{0}]不是单据行[{1}]指定库区的库位".L10nFormat(onhandData.SourceLocCode, detail.LineNo));
                }
                if (detail.AppointStorageLocationId != null && defaultLoc.Id != detail.AppointStorageLocationId.Value)
                {
                    throw new ValidationException("库位[{0}]不是单据行[{1}]指定库位".L10nFormat(onhandData.SourceLocCode, detail.LineNo));
                }
                var locOperation = storageLocationOperations.FirstOrDefault(p => p.StorageLocationId == targetLoc.Id);
                if (locOperation == null)
                {
                    throw new ValidationException("目标库位[{0}]不是发货暂存库位!".L10nFormat(onhandData.TargetLocCode));
                }
                if (!locOperation.IsFocus)
                {
                    throw new ValidationException("目标库位[{0}]不是发货暂存库位!".L10nFormat(onhandData.TargetLocCode));
                }
                // An empty appointed LPN accepts any source LPN. Otherwise the row's SourceLpn
                // must equal it exactly.
                if (!detail.AppointLpn.IsNullOrEmpty() && detail.AppointLpn != onhandData.SourceLpn)
                {
                    throw new ValidationException("确认源LPN[{0}]不是单据行[{1}]指定LPN".L10nFormat(onhandData.SourceLpn, detail.LineNo));
                }
            }
            return storageLocations;
        }

        /// <summary>
        /// Loads lots by distinct code and checks that each row whose detail appoints a lot uses
        /// that lot. A row passes if its detail is not found, has no appointed lot, or if its lot
        /// code matched no loaded lot, because unknown codes are not counted here.
        /// </summary>
        private EntityList<Lot> ValidateLot(List<ShippingOrderDetail> dtls, List<SubmitOnhandData> onhandDatas)
        {
            var lotCodes = onhandDatas.Select(p => p.Lot).Distinct().ToList();
            var lotList = Service.Resolve<LotController>().GetLot(lotCodes);
            onhandDatas.ForEach(t =>
            {
                var dtl = dtls.FirstOrDefault(p => p.Id == t.SoDtlId);
                if (dtl != null && dtl.AppointLotId.HasValue)
                {
                    var lot = lotList.FirstOrDefault(q => q.Code == t.Lot);
                    if (lot != null && dtl.AppointLotId.Value != lot.Id)
                    {
                        throw new ValidationException("批次[{0}]不是单据行[{1}]指定批次".L10nFormat(t.Lot, dtl.LineNo));
                    }
                }
            });
            return lotList;
        }

        /// <summary>
        /// Same lot rule as the overload above, applied to spare-part rows; the loaded lots are
        /// returned.
        /// </summary>
        private EntityList<Lot> ValidateLot(List<ShippingOrderDetail> dtls, List<SubmitSparePartOnhandData> onhandDatas)
        {
            var lotCodes = onhandDatas.Select(p => p.Lot).Distinct().ToList();
            var lotList = Service.Resolve<LotController>().GetLot(lotCodes);
            onhandDatas.ForEach(t =>
            {
                var dtl = dtls.FirstOrDefault(p => p.Id == t.SoDtlId);
                if (dtl != null && dtl.AppointLotId.HasValue)
                {
                    var lot = lotList.FirstOrDefault(q => q.Code == t.Lot);
                    if (lot != null && dtl.AppointLotId.Value != lot.Id)
                    {
                        throw new ValidationException("批次[{0}]不是单据行[{1}]指定批次".L10nFormat(t.Lot, dtl.LineNo));
                    }
                }
            });
            return lotList;
        }

        private EntityList<LotLpnOnhand> ValidateOnhand(ShippingOrder so, List<ShippingOrderDetail> dtls, List<SubmitOnhandData> onhandDatas)
        {
            var invOnhandController = Service.Resolve<InvOnhandController>();
            // Ids are deduplicated because several rows may draw on the same on-hand record. The
            // count comparison then reports each submitted id that was not found.
            var onhandIds = onhandDatas.Select(p => p.Id).Distinct().ToList();
            var onhands = invOnhandController.GetSortLotLpnOnhand(onhandIds);
            if (onhandIds.Count != onhands.Count)
            {
                var warn = onhandIds.Except(onhands.Select(p => p.Id).Distinct().ToList());
                throw new ValidationException("库存ID[{0}]不存在系统".FormatArgs(string.Join(",", warn)));
            }
            // This setting decides below whether project and task numbers must match exactly or
            // may also match the "*" value.
            var isAllotAppoint = Service.Resolve<ShippingOrderController>().GetIsAllotAppoint();
            onhandDatas.ForEach(p =>
            {
                var dtl = dtls.FirstOrDefault(d => d.Id == p.SoDtlId);
                var onhand = onhands.FirstOrDefault(t => t.Id == p.Id);
                if (onhand == null)
                {
                    throw new ValidationException("库存不存在".L10N());
                }
                // Earlier rows with the same on-hand id are found by position, using reference
                // equality, so rows with equal values still count separately. pickedQty is the
                // running total drawn from this on-hand so far. Example: AvailableQty 10 and rows
                // picking 4 then 7 give checks of 4 ≤ 10 (passes) and 11 > 10 (fails).
                var prior = onhandDatas.TakeWhile(o => !ReferenceEquals(o, p)).Where(o => o.Id == p.Id).ToList();
                var pickedQty = prior.Sum(o => o.PickingQty) + p.PickingQty;
                // A confirmed, not yet picked assignment of this detail to this exact on-hand
                // record holds quantity already reserved for the order. That quantity is counted
                // as available for the pick.
                var soAssign = so.ShippingOrderAssignList.FirstOrDefault(a => a.ShippingOrderDetailId == p.SoDtlId
                                                                              && a.IsConfirm && !a.IsPicking && a.LotLpnOnhandId == p.Id);
                // The assignment credit is applied only on the first row of this detail for this
                // on-hand. Example: AvailableQty 2, AssignQty 5 and a pick of 6 give 7 ≥ 6, which
                // passes and raises AvailableQty to 7. A later row of the same detail picking 3
                // from the same on-hand then gives 9 > 7 and fails.
                if (soAssign != null && !prior.Any(o => o.SoDtlId == p.SoDtlId))
                {
                    if (soAssign.AssignQty + onhand.AvailableQty < pickedQty) throw new ValidationException("库存剩余可用数:{0}+当前单据分配数{2}小于拣货数:{1}".L10nFormat(onhand.AvailableQty, pickedQty, soAssign.AssignQty));
                    // This changes the loaded entity itself, so later rows and the returned list
                    // see the raised AvailableQty without the credit being added again.
                    onhand.AvailableQty += soAssign.AssignQty;
                }
                else if (onhand.AvailableQty < pickedQty)
                {
                    throw new ValidationException("库存可用数:{0}小于拣货数:{1}".L10nFormat(onhand.AvailableQty, pickedQty));
                }
                //验证货主
                if (onhand.StorerCode != so.ShipperCode)
                {
                    // The on-hand storer must equal the order's shipper code, whatever the setting
                    // below.
                    throw new ValidationException("当前拣货位置库存货主:[{0}]与单据货主:[{1}]不一致".L10nFormat(onhand.StorerCode, so.ShipperCode));
                }
                // An empty appointed project or task means no restriction in both branches. In the
                // non-strict branch an on-hand value of "*" is accepted as well.
                if (isAllotAppoint)
                {
                    //项目号
                    if (dtl.AppointProject.IsNotEmpty() && onhand.ProjectNo != dtl.AppointProject)
                    {
                        throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(onhand.ProjectNo, dtl.AppointProject));
                    }
                    //任务号
                    if (dtl.AppointTaskNo.IsNotEmpty() && onhand.TaskNo != dtl.AppointTaskNo)
                    {
                        throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(onhand.TaskNo, dtl.AppointTaskNo));
                    }
                }
                else
                {
                    //项目号
                    if (dtl.AppointProject.IsNotEmpty() && onhand.ProjectNo != dtl.AppointProject && onhand.ProjectNo != "*")
                    {
                        throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(onhand.ProjectNo, dtl.AppointProject));
                    }
                    //任务号
                    if (dtl.AppointTaskNo.IsNotEmpty() && onhand.TaskNo != dtl.AppointTaskNo && onhand.TaskNo != "*")
                    {
                        throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(onhand.TaskNo, dtl.AppointTaskNo));
                    }
                }
                // A target LPN of "*" skips both LPN checks.
                if (p.TargetLpn != "*")
                {
                    // The target LPN is looked up only among the on-hand records loaded for this
                    // submission, and the first match is used.
                    var tLpnOnhand = onhands.FirstOrDefault(o => o.Lpn == p.TargetLpn);
                    // When the source and target LPN are the same, the whole LPN moves, so the
                    // picking quantity must equal that record's Qty. Example: an LPN holding 20
                    // accepts a pick of 20 and rejects 15.
                    if (p.SourceLpn == p.TargetLpn)
                    {
                        if (tLpnOnhand.Qty != p.PickingQty)
                        {
                            throw new ValidationException("LPN[{0}]只能整托移动！".L10nFormat(p.TargetLpn));
                        }
                    }
                    else if (p.SourceLpn != p.TargetLpn && tLpnOnhand != null && tLpnOnhand.StorageLocationCode != p.TargetLocCode)
                    {
                        // A new target LPN that the loaded stock already holds at a different
                        // location than the row's target is rejected.
                        throw new ValidationException("LPN[{0}]已经存在于库位[{1}]".L10nFormat(p.TargetLpn, tLpnOnhand.StorageLocation.Code));
                    }
                }
            });
            // The returned records carry any AvailableQty raised by assignment credit above.
            return onhands;
        }
        /// <summary>
        /// Same on-hand rules as the overload above, for spare-part rows: existence, cumulative
        /// quantity with assignment credit, storer, project and task, then LPN checks.
        /// </summary>
        private EntityList<LotLpnOnhand> ValidateOnhand(ShippingOrder so, List<ShippingOrderDetail> dtls, List<SubmitSparePartOnhandData> onhandDatas)
        {
            var invOnhandController = Service.Resolve<InvOnhandController>();
            var onhandIds = onhandDatas.Select(p => p.Id).Distinct().ToList();
            var onhands = invOnhandController.GetSortLotLpnOnhand(onhandIds);
            if (onhandIds.Count != onhands.Count)
            {
                var warn = onhandIds.Except(onhands.Select(p => p.Id).Distinct().ToList());
                throw new ValidationException("库存ID[{0}]不存在系统".FormatArgs(string.Join(",", warn)));
            }
            var isAllotAppoint = Service.Resolve<ShippingOrderController>().GetIsAllotAppoint();
            onhandDatas.ForEach(p =>
            {
                var dtl = dtls.FirstOrDefault(d => d.Id == p.SoDtlId);
                var onhand = onhands.FirstOrDefault(t => t.Id == p.Id);
                if (onhand == null)
                {
                    throw new ValidationException("库存不存在".L10N());
                }
                // Running totals per on-hand id work here just as in the other overload, across
                // all submitted rows in order.
                var prior = onhandDatas.TakeWhile(o => !ReferenceEquals(o, p)).Where(o => o.Id == p.Id).ToList();
                var pickedQty = prior.Sum(o => o.PickingQty) + p.PickingQty;
                var soAssign = so.ShippingOrderAssignList.FirstOrDefault(a => a.ShippingOrderDetailId == p.SoDtlId
                                                                              && a.IsConfirm && !a.IsPicking && a.LotLpnOnhandId == p.Id);
                if (soAssign != null && !prior.Any(o => o.SoDtlId == p.SoDtlId))
                {
                    if (soAssign.AssignQty + onhand.AvailableQty < pickedQty) throw new ValidationException("库存剩余可用数:{0}+当前单据分配数{2}小于拣货数:{1}".L10nFormat(onhand.AvailableQty, pickedQty, soAssign.AssignQty));
                    // The returned entities keep this raised AvailableQty.
                    onhand.AvailableQty += soAssign.AssignQty;
                }
                else if (onhand.AvailableQty < pickedQty)
                {
                    throw new ValidationException("库存可用数:{0}小于拣货数:{1}".L10nFormat(onhand.AvailableQty, pickedQty));
                }
                //验证货主
                if (onhand.StorerCode != so.ShipperCode)
                {
                    throw new ValidationException("当前拣货位置库存货主:[{0}]与单据货主:[{1}]不一致".L10nFormat(onhand.StorerCode, so.ShipperCode));
                }
                if (isAllotAppoint)
                {
                    //项目号
                    if (dtl.AppointProject.IsNotEmpty() && onhand.ProjectNo != dtl.AppointProject)
                    {
                        throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(onhand.ProjectNo, dtl.AppointProject));
                    }
                    //任务号
                    if (dtl.AppointTaskNo.IsNotEmpty() && onhand.TaskNo != dtl.AppointTaskNo)
                    {
                        throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(onhand.TaskNo, dtl.AppointTaskNo));
                    }
                }
                else
                {
                    //项目号
                    if (dtl.AppointProject.IsNotEmpty() && onhand.ProjectNo != dtl.AppointProject && onhand.ProjectNo != "*")
                    {
                        throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(onhand.ProjectNo, dtl.AppointProject));
                    }
                    //任务号
                    if (dtl.AppointTaskNo.IsNotEmpty() && onhand.TaskNo != dtl.AppointTaskNo && onhand.TaskNo != "*")
                    {
                        throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(onhand.TaskNo, dtl.AppointTaskNo));
                    }
                }
                // LPN rules match the other overload: a whole-LPN move must take its full Qty, and
                // a new LPN may not already sit at another location.
                if (p.TargetLpn != "*")
                {
                    var tLpnOnhand = onhands.FirstOrDefault(o => o.Lpn == p.TargetLpn);
                    if (p.SourceLpn == p.TargetLpn)
                    {
                        if (tLpnOnhand.Qty != p.PickingQty)
                        {
                            throw new ValidationException("LPN[{0}]只能整托移动！".L10nFormat(p.TargetLpn));
                        }
                    }
                    else if (p.SourceLpn != p.TargetLpn && tLpnOnhand != null && tLpnOnhand.StorageLocationCode != p.TargetLocCode)
                    {
                        throw new ValidationException("LPN[{0}]已经存在于库位[{1}]".L10nFormat(p.TargetLpn, tLpnOnhand.StorageLocation.Code));
                    }
                }
            });
            // Returns the loaded on-hand records after all rows have passed.
            return onhands;
        }
    }
}
