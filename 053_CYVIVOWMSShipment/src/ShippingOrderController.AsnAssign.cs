/*
 * Allocates shipping order lines against inventory and validates manual package allocation.
 * AssignShippingOrderFromAsn walks the given orders by delivery date and then id, drops each
 * selected line's unconfirmed allocations, and has InvOnhandController allocate the remaining
 * expected quantity from caller-chosen lot/LPN onhands. It then numbers the new allocations, saves
 * the orders, confirms the lines, and records the matching serial numbers as allocated.
 * AssignShippingOrderDetail checks the requested lines inside a "WMS" transaction scope and hands
 * the eligible ones to AssignShippingOrder, turning any failure into a ValidationException.
 * SelectLotLpnOnhand builds a single parameter for the allocation strategy, and
 * ValidateManualAssign checks chosen packages against package and lot/LPN stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Strategy;
using CYVIVO.Items;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Services;
using CYVIVO.Data;


namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单控制器
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
        #region 分配发运单
        /// <summary>
        /// 手动从ASN分配
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderDetailIdList"></param>
        /// <param name="selLotLpnOnhand"></param>
        /// <param name="snNos"></param>
        public virtual void AssignShippingOrderFromAsn(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, List<LotLpnOnhand> selLotLpnOnhand, List<string> snNos)
        {
            // Resolved once and reused for every line's allocation calls.
            var invOnhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var packingLabelSnSrv = AppRuntime.Service.Resolve<PackingLabelSnService>();

            // Called before any allocation list is modified.
            CheckSoIsReqCancel(shippingOrderList, "分配".L10N());

            var shippingOrderSns = new EntityList<ShippingOrderSn>();
            // Serial location data is looked up only when serial numbers were passed; otherwise
            // sns stays null and no ShippingOrderSn rows are built.
            IList<LabelSnLocationData> sns = snNos == null || snNos.Count <= 0 ? null : AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snNos, null);
            var assignId = new List<double>();
            // The same dictionary, keyed by a double id with a decimal quantity, goes to every
            // allocation call in this method, so what earlier lines record is visible to later
            // lines.
            var assignOnhandDic = new Dictionary<double, decimal>();

            // Orders due earlier get first claim on the selected stock; the id breaks ties between
            // equal delivery dates.
            shippingOrderList.OrderBy(p => p.DeliveryDate).ThenBy(p => p.Id).ForEach(p =>
            {
                p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).OrderBy(f => f.LineNo).ForEach(q =>
                {
                    // Unconfirmed allocations for the line are removed so they are recomputed,
                    // while confirmed ones stay and reduce qty. Example: ExpectQty 10, confirmed
                    // 4, unconfirmed 3 gives qty 6.
                    var shippingOrderAssignList = p.ShippingOrderAssignList.Where(a => !a.IsConfirm && a.ShippingOrderDetailId == q.Id).ToList();
                    shippingOrderAssignList.ForEach(t => p.ShippingOrderAssignList.Remove(t));
                    //要排除未确认的分配单
                    decimal shippingOrderDetailAssignQty = p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).Sum(a => a.AssignQty);
                    var qty = q.ExpectQty - shippingOrderDetailAssignQty;
                    // A line already covered by confirmed allocations (qty ≤ 0) gets no new
                    // allocation.
                    if (qty > 0)
                    {
                        var assignShippingOrder = new ShippingOrderAssign();
                        assignShippingOrder.ShippingOrderId = p.Id;
                        assignShippingOrder.ShippingOrderDetailId = q.Id;
                        assignShippingOrder.ItemId = q.ItemId;
                        // This is only the template; every allocation returned below is set to
                        // IsManual true.
                        assignShippingOrder.IsManual = false;
                        assignShippingOrder.ItemExtPropName = q.ItemExtPropName;
                        assignShippingOrder.ItemExtProp = q.ItemExtProp;
                        //需要预占半成品接口条码
                        var item = q.ItemId.GetById<Item>();
                        assignShippingOrder.FEvtatroZczh1 = item.FEvtatroZczh1;
                        //需要预占产品有效期
                        assignShippingOrder.FEvtatroYxqx = item.FEvtatroYxqx;
                        //资源分配
                        var tmpHasAssignList = new List<ShippingOrderAssign>();
                        // Support-lot allocation runs only for support items on orders with a work
                        // order. qty is passed by ref, so the quantity it covers can lower what
                        // the next call allocates, and its result list feeds that call.
                        if (item.IsSupport && p.WorkOrderId.HasValue)
                            tmpHasAssignList = invOnhandCtl.SupportLotAssignOnhand<ShippingOrderAssign>(tmpHasAssignList, item, p.WorkOrderId.Value, assignShippingOrder, selLotLpnOnhand, ref qty, assignOnhandDic, isAllowMore: false);
                        // Items flagged wrong-lot with a positive WrongLotQty use the wrong-lot
                        // path; all others use the general AssignOnhand.
                        if (item.IsWrongLot && item.WrongLotQty > 0)
                            tmpHasAssignList = invOnhandCtl.WrongLotAssignOnhand<ShippingOrderAssign>(tmpHasAssignList, item, assignShippingOrder, selLotLpnOnhand, qty, assignOnhandDic, isAllowMore: false);
                        else
                            tmpHasAssignList = invOnhandCtl.AssignOnhand<ShippingOrderAssign>(tmpHasAssignList, assignShippingOrder, selLotLpnOnhand, qty, assignOnhandDic, isAllowMore: false);//默认为不允许多分配

                        tmpHasAssignList.ForEach(a =>
                        {
                            // The next number is one above the largest numeric suffix among all
                            // allocations on the order, including confirmed ones and ones added
                            // earlier in this loop. Existing D1 and D3 give D4, and a non-numeric
                            // suffix makes int.Parse throw.
                            int max = p.ShippingOrderAssignList.Count > 0 ? p.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                            a.AssignId = "D" + (max + 1).ToString().Trim();
                            a.IsManual = true;
                            if (q.PurchaseOrderDetailId != null && q.ConvertFigre > 0)
                            {
                                // Purchase quantity applies only to lines linked to a purchase
                                // order detail with a positive factor, which avoids division by
                                // zero. Example: 12 / 4 gives 3, rounded to 5 decimals.
                                a.PurchaseAssignQty = Math.Round(a.AssignQty / q.ConvertFigre, 5);
                            }
                            // The id is generated here so it can be collected in assignId before
                            // the orders are saved.
                            a.GenerateId();
                            assignId.Add(a.Id);
                            p.ShippingOrderAssignList.Add(a);
                            // Serial rows for this allocation come from serial data on the same
                            // LPN.
                            if (sns != null && sns.Count > 0)
                                shippingOrderSns.AddRange(SaveSnFromAsn(sns, a, q.LineNo));
                        });

                    }

                });
            });

            // Saves both the removed unconfirmed allocations and the new ones before the lines are
            // confirmed.
            RepositoryFactory.Save(shippingOrderList);
            // Receives the caller's full id list, including lines skipped because nothing remained
            // to allocate.
            ConfirmAssignShippingOrderDetail(shippingOrderDetailIdList);
            if (shippingOrderSns.Count > 0)
            {
                // Serial rows are inserted in one batch, and the same serial numbers are then set
                // to the Allocated state.
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(shippingOrderSns);
                packingLabelSnSrv.UpdatePackingLabelSns(shippingOrderSns.Select(f => f.SN).ToList(), null, null, null, null, SNState.Allocated);
            }
        }

        /// <summary>
        /// Builds rows without saving them: one row per serial entry whose LPN equals the
        /// allocation's LPN and whose onhand state is Normal, each carrying that entry's own Qty
        /// and the allocation's AssignId.
        /// </summary>
        private EntityList<ShippingOrderSn> SaveSnFromAsn(IList<LabelSnLocationData> sns, ShippingOrderAssign a, string lineNo)
        {
            EntityList<ShippingOrderSn> rst = new EntityList<ShippingOrderSn>();
            sns.Where(f => f.Lpn == a.Lpn && f.OnhandState == OnhandState.Normal).ForEach(f =>
            {
                ShippingOrderSn sn = new ShippingOrderSn()
                {
                    AssignId = a.AssignId,
                    ItemId = a.ItemId,
                    Qty = f.Qty,
                    ShippingOrderId = a.ShippingOrderId,
                    ShippingOrderDetailId = a.ShippingOrderDetailId,
                    SN = f.Sn,
                    SourceType = SourceType.AmountAssign,
                    LineNo = lineNo
                };
                rst.Add(sn);
            });
            return rst;
        }

        private List<LotLpnOnhand> SelectLotLpnOnhand(ShippingOrder so, ShippingOrderDetail soDetail, decimal qty, List<AssignParam> assignParamList, Dictionary<double, decimal> assignOnhandDic, bool isAllowLess = false)
        {
            // OnhandUseData is read from the caller's first parameter before the list is cleared,
            // so an empty list makes this line throw. The caller's list is replaced with the
            // single parameter built below.
            var onhandUseData = assignParamList.FirstOrDefault().OnhandUseData;
            assignParamList.Clear();
            assignParamList.Add(new AssignParam
            {
                ItemId = soDetail.ItemId,
                WarehouseId = so.ShippingWareHouseId,
                AppointLotId = soDetail.AppointLotId,
                AppointLpn = soDetail.AppointLpn,
                AppointStorageLocationId = soDetail.AppointStorageLocationId,
                AppointStorageAreaId=soDetail.AppointStorageAreaId,
                TransactionId = so.TransactionId,
                OrderType = so.OrderType,
                AssignRuleId = soDetail.AssignRuleId,
                TurnOverRuleId = soDetail.TurnOverRuleId,
                CustomerId = so.CustomerId,
                DepartmentId = so.EnterpriseId,
                Qty = qty,
                InvItemExtProp = soDetail.ItemExtProp,
                IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp,
                StorerCode = so.ShipperCode,
                ProjectNo = "*",
                TaskNo = "*",
                OnhandUseData = onhandUseData
            });
            // The result comes from the allocation strategy; with isAllowLess false the strategy
            // is told not to accept a shortfall.
            return AppRuntime.Service.Resolve<AssignStrategyController>().GetAssignOnhands(assignParamList, assignOnhandDic, isAllowLess: isAllowLess);
        }

        /// <summary>
        /// 分配发运单明细
        /// </summary>
        /// <param name="soDtlIdList"></param>
        /// <param name="isAllowLess"></param>
        /// <param name="isAllowMore"></param>
        /// <param name="isNotCreateTask"></param>
        public virtual void AssignShippingOrderDetail(List<double> soDtlIdList, bool isAllowLess = false, bool isAllowMore = false, bool? isNotCreateTask = null)
        {
            // ts.Complete is reached only when no exception escapes, so any failure leaves the
            // scope uncompleted.
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                try
                {
                    DB.Update<ShippingOrderDetail>().Where(p => soDtlIdList.Contains(p.Id)).Execute();
                    var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(soDtlIdList);
                    var shippingOrderDetailList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Where(p => soDtlIdList.Contains(p.Id)).ToList();
                    // Duplicate ids also trip this check. For example, [5, 5] finds one detail,
                    // and 1 < 2.
                    if (shippingOrderDetailList.Count < soDtlIdList.Count)
                    {
                        throw new ValidationException("您想分配的发运单明细不存在于系统！".L10N());
                    }
                    // Every order owning a requested line must be released; the message lists the
                    // distinct order numbers.
                    var errorNo = shippingOrderDetailList.Where(p => !p.ShippingOrder.IsRelease).Select(p => p.ShippingOrder.No).Distinct().ToList();
                    if (errorNo.Count > 0)
                    {
                        throw new ValidationException("发运单号为:{0}还没释放，不能分配！".L10nFormat(string.Join(",", errorNo)));
                    }
                    // The allowed states are audited, partly allocated, partly picked and partly
                    // delivered.
                    errorNo = shippingOrderDetailList.Where(p => p.OrderState != ShippingOrderState.Audited && p.OrderState != ShippingOrderState.PartAssign && p.OrderState != ShippingOrderState.PartPicking && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.LineNo).ToList();
                    if (errorNo.Count > 0)
                    {
                        throw new ValidationException("发运单行[{0}]状态必须为“审核、部分分配、部分拣货、部分发货”之一".L10nFormat(string.Join(",", errorNo)));
                    }

                    // Keeps only lines whose ExpectQty still exceeds AssignQty; if none remain,
                    // the request is rejected rather than passed on empty.
                    var shippingOrderDetailIdList = shippingOrderDetailList.Where(q => (q.ExpectQty > q.AssignQty && (q.OrderState == ShippingOrderState.Audited || q.OrderState == ShippingOrderState.PartAssign || q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.PartDelivery))).Select(p => p.Id).ToList();
                    if (!shippingOrderDetailIdList.Any()) throw new ValidationException("不存在可分配的订单明细".L10N());
                    AssignShippingOrder(shippingOrderList, shippingOrderDetailIdList, isAllowLess, isAllowMore, isNotCreateTask);
                }
                catch (Exception ex)
                {
                    // The innermost exception decides the message: a validation message is
                    // rethrown as is, and any other error becomes the generic failure text.
                    var e = ex.GetBaseException();
                    if (e is ValidationException)
                        throw new ValidationException((e as ValidationException).Message);
                    throw new ValidationException("分配失败,请检查数据后再操作!".L10N());
                }
                ts.Complete();
            }

        }

        /// <summary>
        /// 手动分配包装条码
        /// </summary>
        /// <param name="pkgOnhands">包装库存</param>
        /// <param name="onhands">批次和库存</param>
        public virtual void ValidateManualAssign(List<string> assignPkgNos, List<PackingOnhandView> pkgOnhands, EntityList<LotLpnOnhand> onhands)
        {
            var packingLabelAssignCtl = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            //校验包装是否在选择的库存中存在
            if (pkgOnhands.Any())
            {
                // Both package checks run only when pkgOnhands is non-empty. With no package
                // onhands the grouping below is also empty and the method returns without error.
                if (assignPkgNos.Any(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)))
                {
                    var error = assignPkgNos.Where(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)).ToList();
                    throw new ValidationException("包装[{0}]不存在库存中".FormatArgs(string.Join(",", error)));
                }
                //校验包装是否已有分配
                var packageAssigns = packingLabelAssignCtl.GetPackingLabelAssigns(assignPkgNos);
                // Any existing allocation record for a requested package rejects the whole request
                // and names those packages.
                if (packageAssigns.Any(p => assignPkgNos.Contains(p.PackageNo)))
                {
                    var error = packageAssigns.Where(p => assignPkgNos.Contains(p.PackageNo)).Select(p => p.PackageNo).ToList();
                    throw new ValidationException("包装[{0}]已经分配".L10nFormat(string.Join(",", error)));
                }
            }
            //校验包装总和是否小于对应批次和/LPN总量
            var pkgOnhandGroups = pkgOnhands.Where(p => assignPkgNos.Contains(p.PackageNo)).GroupBy(p => new { p.WarehouseId, p.StorageLocationId, p.ItemId, p.Lot, p.Lpn, p.ItemExtPropName, p.StorerCode, p.ProjectNo, p.TaskNo, p.OnhandState })
            .Select(p => new
            {
                p.Key.WarehouseId,
                p.Key.ItemId,
                p.Key.Lot,
                p.Key.Lpn,
                p.Key.ItemExtPropName,
                p.Key.StorerCode,
                p.Key.ProjectNo,
                p.Key.TaskNo,
                p.Key.StorageLocationId,
                p.Key.OnhandState,
                Qty = p.Sum(t => t.Qty)
            }).ToList();
            // Selected packages are grouped on ten stock keys and their Qty is summed. Each group
            // must find a lot/LPN onhand row equal on every key, matching Lot to LotCode and
            // OnhandState to State, and the first match's AvailableQty must cover the sum.
            // Example: packages of 30 and 25 against AvailableQty 50 throw.
            foreach (var pkgOnhand in pkgOnhandGroups)
            {
                var onhand = onhands.FirstOrDefault(p => p.WarehouseId == pkgOnhand.WarehouseId && p.ItemId == pkgOnhand.ItemId && p.LotCode == pkgOnhand.Lot
                && p.Lpn == pkgOnhand.Lpn && p.ItemExtPropName == pkgOnhand.ItemExtPropName && p.StorerCode == pkgOnhand.StorerCode
                && p.ProjectNo == pkgOnhand.ProjectNo && p.TaskNo == pkgOnhand.TaskNo && p.StorageLocationId == pkgOnhand.StorageLocationId && p.State == pkgOnhand.OnhandState);
                if (onhand == null || onhand.AvailableQty < pkgOnhand.Qty)
                {
                    // A missing matching onhand row raises this same message.
                    throw new ValidationException("分配包装汇总数[{0}]大于匹配的“批次和LPN库存”的可用数".L10nFormat(pkgOnhand.Qty));
                }
            }
        }
        #endregion

    }
}
