/*
 * Checks shipping orders before delivery and keeps the data derived from their assignments up to
 * date. CheckDeliverSoData rejects the whole batch if any order is unreleased, cancelled or
 * delivered. It then loads the delivery serial numbers and checks each order for whole-package
 * shipping, OQC inspection, forced completion and suite completeness. Only when every order passes
 * does it unbind packed serials and return them. HandlePkgAssignData clears packing-label
 * assignments for closed orders and, for open ones, only when no unpicked allocation uses the
 * packed stock. UpdateSoDtlQty recomputes a detail's quantities from its assignment rows.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 处理非拣货汇总分配数据,对已作废、出库的单据删除装箱分配数据，对未拣货的已分配库存数据需要删除装箱分配数据
        /// </summary>
        /// <param name="soList">订单集合</param>
        /// <param name="pkgAssingSoNos">装箱分配单据编码</param>
        private void HandlePkgAssignData(EntityList<ShippingOrder> soList, List<string> pkgAssingSoNos)
        {
            // This instance performs both deletions below, for closed orders and for the remaining
            // orders.
            var packingLabelAssignController = AppRuntime.Service.Resolve<WMS.Common.PackingLabelAssignController>();
            // The query is deferred, so it is evaluated again by both Any and Select.
            var cancelOrDeliverySoList = soList.Where(p => p.OrderState == ShippingOrderState.Cancel || p.OrderState == ShippingOrderState.Delivery);

            if (cancelOrDeliverySoList.Any()) // 已作废、出库
            {
                var deleteNos = cancelOrDeliverySoList.Select(p => p.No).Distinct().ToList();
                packingLabelAssignController.DeletePackingAssign(deleteNos, typeof(ShippingOrder).FullName, WMS.Common.TransType.OutStock);
                // Dropping the deleted numbers leaves only open orders for the second branch; for
                // example, {A,B,C} with A cancelled becomes {B,C}. The reassignment changes only
                // the local reference, not the caller's list.
                pkgAssingSoNos = pkgAssingSoNos.Except(deleteNos).ToList();
            }

            // If every order was cancelled or delivered, the list is now empty and nothing more is
            // done.
            if (pkgAssingSoNos.Any())
            {
                // 拣货汇总库存标签数据
                EntityList<WMS.Common.PackingLabelAssign> labelAssignList = AppRuntime.Service.Resolve<WMS.Common.PackingLabelAssignController>().GetPackingLabelAssignByBillNo(pkgAssingSoNos,
                       typeof(ShippingOrder).FullName, WMS.Common.PackageState.Packed);
                List<string> pkgNos = labelAssignList.Select(t => t.PackageNo).Distinct().ToList();
                List<double> lableRootIds = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetLabelRootIds(pkgNos);
                List<WMS.Labels.LabelSnLocationData> labelSns =
                    AppRuntime.Service.Resolve<WMS.Labels.PackingLabelSnService>().GetLabelSnLocationDatasByRootIds(lableRootIds);

                List<Inventory.Onhands.OnhandData> onhandParamDataList = new List<Inventory.Onhands.OnhandData>();
                labelSns.ForEach(labelSn =>
                {
                    // Assumes each serial has a storage location, because .Value on a null
                    // location throws InvalidOperationException.
                    onhandParamDataList.Add(
                        new Inventory.Onhands.OnhandData
                        {
                            ItemId = labelSn.ItemId,
                            LocationId = labelSn.StorageLocationId.Value,
                            LotCode = labelSn.Lot,
                            Param = new Inventory.TransactionProcessing.InvOptionalParam()
                            {
                                Lpn = labelSn.Lpn,
                                StorerCode = labelSn.StorerCode,
                                ProjectNo = labelSn.ProjectNo,
                                TaskNo = labelSn.TaskNo,
                                State = labelSn.OnhandState,
                                ItemExtProp = labelSn.ItemExtProp

                            }
                        });
                });

                // Only the warehouses of the remaining open orders are searched for matching
                // on-hand stock.
                List<double> warehouseIds = soList.Where(p => pkgAssingSoNos.Contains(p.No)).Select(p => p.ShippingWareHouseId).Distinct().ToList();
                List<Inventory.Onhands.LotLpnOnhand> lotLpnonhands = AppRuntime.Service.Resolve<Inventory.Onhands.InvOnhandController>().GetLotLpnOnhandByOnhandDatas(warehouseIds, onhandParamDataList);
                // These ids identify the lot/LPN on-hand rows that hold stock already packed under
                // the labels.
                List<double> pkgOnhandIds = lotLpnonhands.Select(t => t.Id).ToList();

                // 不拣货汇总的已分配数据
                List<ShippingOrderAssign> noPickingAssigns = new List<ShippingOrderAssign>();
                soList.Where(p => pkgAssingSoNos.Contains(p.No)).ForEach(p =>
                {
                    // Confirmed but not yet picked allocations, whose on-hand ids are compared
                    // with the packed stock.
                    noPickingAssigns.AddRange(p.ShippingOrderAssignList.Where(s => s.IsConfirm == true && s.IsPicking == false).ToList());
                });

                // 非拣货汇总库存对应的装箱标签存在分配数据，无需删除，否则删除
                if (!noPickingAssigns.Any(s => pkgOnhandIds.Contains(s.LotLpnOnhandId)))
                {
                    // The decision covers all remaining orders at once. If even one of them, say
                    // B, has an unpicked allocation on packed on-hand id 7, no assignment is
                    // deleted for B or C.
                    packingLabelAssignController.DeletePackingAssign(pkgAssingSoNos, typeof(ShippingOrder).FullName, WMS.Common.TransType.OutStock);
                }
            }
        }

        /// <summary>
        /// 更新订单明细分配数量
        /// </summary>
        /// <param name="so">订单</param>
        /// <param name="soDtl">订单明细</param>
        private void UpdateSoDtlQty(ShippingOrder so, ShippingOrderDetail soDtl)
        {
            // Rows marked Deleted in the current unit of work are skipped, so the total already
            // reflects pending removals. Only confirmed rows count as assigned.
            var assignQtySum = so.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == soDtl.Id && t.IsConfirm == true && t.PersistenceStatus != PersistenceStatus.Deleted).Sum(t => t.AssignQty);
            soDtl.AssignQty = assignQtySum;

            // Picked and shipped totals use rows flagged IsPicking, and a null quantity counts as
            // zero.
            var pickingQtySum = so.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == soDtl.Id && t.IsPicking == true && t.PersistenceStatus != PersistenceStatus.Deleted).Sum(t => t.PickingQty.GetValueOrDefault());
            soDtl.PickingQty = pickingQtySum;

            var shippingQtySum = so.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == soDtl.Id && t.IsPicking == true && t.PersistenceStatus != PersistenceStatus.Deleted).Sum(t => t.ShippingQty.GetValueOrDefault());
            soDtl.ShippingQty = shippingQtySum;
            // Weight follows the shipped quantity, so it must be recomputed after ShippingQty.
            soDtl.Weight = soDtl.ShippingQty * soDtl.Item.Weight;

            // The ConvertFigre > 0 guard prevents a division by zero. Details without a purchase
            // line keep their previous PurchaseShippingQty.
            if (soDtl.PurchaseOrderDetailId.HasValue && soDtl.PurchaseOrderDetail.ConvertFigre > 0)
            {
                // Converts to purchase units; for example, ShippingQty 10 with ConvertFigre 4
                // gives 2.5, rounded to five decimals.
                soDtl.PurchaseShippingQty = Math.Round(soDtl.ShippingQty / soDtl.PurchaseOrderDetail.ConvertFigre, 5);
            }
        }

        #region CheckDeliverSoData

        /// <summary>
        /// 检查订单发货数据
        /// </summary>
        /// <param name="soList">订单集合</param>
        /// <param name="soDtlIds">订单明细Ids</param>
        /// <param name="isForce">是否强制完成</param>
        /// <param name="forceSoDtlIds">强制完成订单详情Id</param>
        /// <returns></returns>
        public virtual List<DeliverySnData> CheckDeliverSoData(EntityList<ShippingOrder> soList, List<double> soDtlIds, bool isForce = false, List<double> forceSoDtlIds = null)
        {
            // One bad order rejects the whole batch before any serials are loaded.
            if (soList.Any(p => (p.IsRelease != true || p.OrderState == ShippingOrderState.Cancel) || p.OrderState == ShippingOrderState.Delivery))
                throw new Domain.Validation.ValidationException("单据状态不正确".L10N());

            // 获取发货序列号
            List<DeliverySnData> soSns = AppRuntime.Service.Resolve<ShippingOrderService>().GetDeliverySnDatas(soList.Select(p => p.Id).ToList());

            // Any exception here stops the remaining orders, and unbinding below runs only if all
            // orders pass.
            soList.ForEach(p =>
            {
                // Keeps assignments of the selected details whose picked quantity is not yet fully
                // shipped; a null ShippingQty counts as zero, and a null PickingQty makes the
                // comparison false.
                List<ShippingOrderAssign> assignList = p.ShippingOrderAssignList.Where(a => soDtlIds.Contains(a.ShippingOrderDetailId) && a.PickingQty > a.ShippingQty.GetValueOrDefault()).ToList();
                List<string> soAssignIds = assignList.Select(t => t.AssignId).Distinct().ToList();
                // Serial numbers that belong to those still-unshipped assignments.
                List<string> labelNos = soSns.Where(t => t.ShippingOrderId == p.Id && soDtlIds.Contains(t.ShippingOrderDetailId) && soAssignIds.Contains(t.AssignId)).Select(t => t.SN).ToList();
                if (labelNos.Any())
                {
                    // 获取标签关联的库存明细
                    List<Labels.LabelBaseData> labelOnhands = AppRuntime.Service.Resolve<Labels.PackingLabelExService>().GetHighestLabelBaseDatas(labelNos);
                    // Whole-package rule: the quantity of the highest labels over these serials
                    // must equal the selected serial quantity. For example, a box holding 10 with
                    // only 6 selected gives 10 against 6 and is rejected.
                    decimal labelBaseQtys = labelOnhands.Sum(t => t.Qty);
                    decimal selectQtys = soSns.Where(t => t.ShippingOrderId == p.Id && soDtlIds.Contains(t.ShippingOrderDetailId) && soAssignIds.Contains(t.AssignId)).Sum(t => t.Qty);

                    if (labelBaseQtys != selectQtys)
                        throw new Domain.Validation.ValidationException("必须整包装发货".L10N());
                }

                // 获取满足发货的分配标签
                List<double> soAssignSoDtlIds = assignList.Select(t => t.ShippingOrderDetailId).Distinct().ToList();
                // 检查需质检的订单明细是否仍处于部分拣货
                if (p.ShippingOrderDetailList.Where(q => soAssignSoDtlIds.Contains(q.Id) && q.QuaInspectionState != null).Any(q => q.OrderState == ShippingOrderState.PartPicking))
                {
                    // A non-null QuaInspectionState marks a detail that needs OQC; a detail that
                    // is still only partly picked cannot ship.
                    throw new Domain.Validation.ValidationException("拣货的数据没有完成OQC质检，不能发货!".L10N());
                }

                // 检查质检判定是否合格
                if (p.ShippingOrderDetailList.Where(q => soAssignSoDtlIds.Contains(q.Id) && q.QuaInspectionState != null).Any(q => q.OrderState == ShippingOrderState.Picking))
                {
                    // Fully picked inspected details must be Qualified. A missing result becomes
                    // the enum's default value and is judged as that value.
                    var noInspectionList = p.ShippingOrderDetailList.Where(q => soAssignSoDtlIds.Contains(q.Id) && q.QuaInspectionState != null && q.OrderState == ShippingOrderState.Picking).ToList();
                    if (noInspectionList.Any(q => q.InspectionResult.GetValueOrDefault() != CYVIVO.Common.InspectionResult.Qualified))
                        throw new Domain.Validation.ValidationException("拣货的数据需要OQC质检合格才能发货！".L10N());
                }

                // When isForce is true, forceSoDtlIds must be supplied, because Contains is called
                // on it.
                if (isForce)
                {
                    List<double> isForceSoDtlIds = p.ShippingOrderDetailList.Where(q => soAssignSoDtlIds.Contains(q.Id) && forceSoDtlIds.Contains(q.Id)).Select(q => q.Id).Distinct().ToList();
                    List<string> soAssignIdList = p.ShippingOrderAssignList.Where(a => isForceSoDtlIds.Contains(a.ShippingOrderDetailId) && a.IsConfirm == true && a.IsPicking == false).Select(a => a.AssignId).Distinct().ToList();
                    if (soAssignIdList.Any() && soSns.Any(t => soAssignIdList.Contains(t.AssignId)))
                    {
                        // Forced completion drops confirmed but unpicked allocations, so imported
                        // serials on them must be removed first.
                        throw new Domain.Validation.ValidationException("需要强制完成的订单分配明细有导入序列号的，需要先删除导入的序列号！".L10N());
                    }
                }

                // Suite orders are checked against the first suite-type detail only; its children
                // are linked by FParentRowId.
                if (p.MarkVal.GetValueOrDefault() == Shipment.MarkVal.Suite)
                {
                    var ParentSuiteDtl = p.ShippingOrderDetailList.Where(TempN => TempN.ProductType == ShipPlan.DeliveryPlans.ProductType.Suite).FirstOrDefault();
                    if (ParentSuiteDtl != null)
                    {
                        var ChildDtls = p.ShippingOrderDetailList.Where(TempN => TempN.FParentRowId == ParentSuiteDtl.FRowId).ToList();
                        foreach (var item in ChildDtls)
                        {
                            // A parent with nothing picked fails as soon as it has any child. This
                            // check also keeps the division below from using a zero divisor.
                            if (ParentSuiteDtl.PickingQty == 0)
                            {
                                throw new Domain.Validation.ValidationException("子项拣货不齐套，拣货齐套后进行发货！".L10N());
                            }
                            // The child's picked ratio must match its expected ratio. For example,
                            // a child expecting 10 against a parent expecting 5 has ratio 2, so a
                            // parent picked 3 requires the child picked 6.
                            if ((item.ExpectQty / ParentSuiteDtl.ExpectQty) != (item.PickingQty / ParentSuiteDtl.PickingQty))
                            {
                                throw new Domain.Validation.ValidationException("子项拣货不齐套，拣货齐套后进行发货！".L10N());
                            }
                        }
                    }
                }

            });

            // 解绑有绑定容器的发货序列号
            UnBindSoDeliveryLabels(soSns);
            // The returned list is the same list whose packed serials were just unbound.
            return soSns;
        }

        /// <summary>
        /// 解绑订单分配明细分配序列号关联的装箱标签
        /// </summary>
        /// <param name="deliverySns">序列号</param>
        private void UnBindSoDeliveryLabels(List<DeliverySnData> deliverySns)
        {
            // With no serials there is nothing to look up or unbind.
            if (!deliverySns.Any()) return;

            WMS.Labels.PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>();

            // 发货序列号标签
            List<string> labelSnNos = deliverySns.Select(p => p.SN).Distinct().ToList();
            if (labelSnNos.Any())
            {
                // Collect data tells, for each serial, whether it currently sits in a package.
                List<Labels.LabelCollectData> labelCollections = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetLabelCollectDatas(labelSnNos);

                // 将已装箱序列号解绑出来
                List<string> UnBindNos = new List<string>();
                labelCollections.ForEach(p =>
                {
                    // Only serials with a package number are unbound; loose serials are left
                    // alone.
                    if (p.PackageNo.IsNotEmpty()) { UnBindNos.Add(p.No); }
                });

                if (UnBindNos.Count > 0)
                {
                    // All packed serials are unbound in a single call.
                    packingLabelExService.UnBindingPackingLabels(UnBindNos, (IList<Labels.LabelCollectData>)null, true, true);
                }
            }
        }
        #endregion
    }
}
