namespace CYVIVO.WMS.Receipt
{
    using CYVIVO;
    using CYVIVO.Collections;
    using CYVIVO.Core;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Dock;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages;
    using CYVIVO.Inventory;
    using CYVIVO.LES;
    using CYVIVO.Packages;
    using CYVIVO.PO;
    using CYVIVO.PO.Constants;
    using CYVIVO.PO.PurchaseOrders;
    using CYVIVO.ShipPlan;
    using CYVIVO.WMS;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public partial class AsnController : DomainController
    {
        private void SetAsnData(Asn asn, PurchaseOrder purchaseOrder, double? warehouseId = null)
        {
            // Ids and the ASN number are generated here, so calling this twice on one ASN gives it
            // a new identity and number.
            asn.GenerateId();
            asn.OrderType = OrderType.ASN;
            asn.DeliveryDate = DateTime.Now;
            asn.AsnSource = AsnSource.GateWay;
            asn.PriorityType = PriorityType.Normal;
            asn.AsnState = AsnState.Save;
            // The purchase order's receiving warehouse takes precedence; without either value the
            // warehouse id becomes 0.
            asn.WarehouseId = purchaseOrder.ReceivingWarehouseId ?? warehouseId.GetValueOrDefault();
            asn.SupplierId = purchaseOrder.SupplierId;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.ProjectNo = "*";
            asn.TaskNo = "*";
            asn.PrepareState = GoodsPrepareState.Save;
            asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
        }

        private void UpdatePoState(EntityList<PurchaseOrderDetail> purchaseOrderDetailList)
        {
            List<double?> detailIdList = new List<double?>();
            purchaseOrderDetailList.ForEach(q => detailIdList.Add(q.Id));
            EntityList<AsnDetail> asnDetaiList = Query<AsnDetail>().Where(p => detailIdList.Contains(p.PurchaseOrderDetailId)).ToList();
            // receiveQty is reassigned for every PO line before use, so nothing carries over
            // between lines.
            decimal receiveQty = 0;
            foreach (PurchaseOrderDetail poDetail in purchaseOrderDetailList)
            {
                List<AsnDetail> asnDetaiListTemp = asnDetaiList.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();

                // PO lines with no ASN lines at all are left untouched and not saved, so their
                // quantities keep their previous values.
                if (asnDetaiListTemp.Count > 0)
                {
                    // Only ASN lines past Save, Audit and Cancel count as received; lines still in
                    // Save or Audit count as delivered instead (line 69), so each line is counted
                    // in at most one of the two totals.
                    List<AsnDetail> asnDetailList = asnDetaiListTemp.Where(p => p.AsnState != AsnState.Save && p.AsnState != AsnState.Audit && p.AsnState != AsnState.Cancel).ToList();
                    // ActualQty.Value throws if any counted ASN line has no actual quantity.
                    receiveQty = asnDetailList.Sum(p => p.ActualQty.Value);
                    poDetail.ReceiveQty = receiveQty;
                    poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty;
                    // Received quantity may exceed the ordered quantity; NotReceiveQty is floored
                    // at zero, e.g. Quantity 10 and ReceiveQty 12 give 0 rather than -2.
                    poDetail.NotReceiveQty = poDetail.NotReceiveQty < 0 ? 0 : poDetail.NotReceiveQty;
                    poDetail.DeliveredQty = asnDetaiListTemp.Where(p => p.AsnState == AsnState.Save || p.AsnState == AsnState.Audit).Sum(p => p.ExpectQty);
                    // No floor here, so UnDeliveredQty can go negative when open ASN quantities
                    // exceed what is still unreceived, e.g. NotReceiveQty 3 and DeliveredQty 5
                    // give -2.
                    poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;
                    RepositoryFactory.Save(poDetail);
                }
            }
        }

        public virtual void AuditPtAsn(List<double> asnIdList)
        {
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            // A shorter result means at least one requested id was not found; the whole batch is
            // rejected before any state changes.
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想审核的ASN单不存在于系统！".L10N());
            }

            // Only ASNs whose preparation state is still Save may be audited; the error lists
            // every offending number at once.
            List<string> asnNoList = asnList.Where(p => p.PrepareState != GoodsPrepareState.Save).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}已经被审核！".L10nFormat(string.Join(",", asnNoList)));
            }

            // An ASN without receipt lines is accepted only when delivery details are enabled; the
            // next check then requires delivery lines instead.
            asnNoList = asnList.Where(p => p.AsnDetailList.Count == 0 && p.IsEnableDelivery == false).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}没有明细，不能审核!".L10nFormat(string.Join(",", asnNoList)));
            }
            asnNoList = asnList.Where(p => p.IsEnableDelivery && p.AsnDeliveryDetailList.Count == 0).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}启用送货明细时,送货明细没有数据，不能审核！，".L10nFormat(string.Join(",", asnNoList)));
            }
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                asnList.ForEach(p =>
                {
                    // When both receipt and delivery lines exist, the expected totals must match
                    // per item and overall. The per-item loop only covers items present in the
                    // delivery lines, so an item that appears only in receipt lines is caught by
                    // the overall sum.
                    if (p.IsEnableDelivery && p.AsnDetailList.Count > 0)
                    {
                        var itemidQtyList = p.AsnDeliveryDetailList
                            .GroupBy(a => a.ItemId)
                            .Select(a => new { ItemId = a.Key, Qty = a.Sum(s => s.ExpectQty) }).ToList();
                        itemidQtyList.ForEach(d =>
                        {
                            decimal qty = p.AsnDetailList.Where(a => a.ItemId == d.ItemId).Sum(a => a.ExpectQty);
                            if (d.Qty != qty)
                                throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(d.Qty, qty));
                        });
                        decimal deliveryExpectQty = p.AsnDeliveryDetailList.Sum(s => s.ExpectQty);
                        decimal asnExpectQty = p.AsnDetailList.Sum(s => s.ExpectQty);
                        if (deliveryExpectQty != asnExpectQty)
                            throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(deliveryExpectQty, asnExpectQty));
                    }
                    p.AsnDetailList.ForEach(asndtl =>
                    {
                        // Only an empty string is rejected here; a null extended property passes
                        // this check.
                        if (asndtl.ItemEnableExtendProperty && asndtl.ItemExtProp == "")
                        {
                            throw new ValidationException("ASN单号[{0}]的物料编号[{1}]已启用扩展属性，扩展属性栏位不能空".L10nFormat(p.No, asndtl.Item.Code));
                        }
                    });
                });
                // States are set only after every ASN has passed validation, and all are saved in
                // one transaction, so a failure on any ASN leaves the whole batch unchanged.
                asnList.ForEach(p => p.PrepareState = GoodsPrepareState.Audit);
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }

        public virtual void ValidateLotAttribute(object attribute, string lineNo, EntityList<ItemBatchProgramDetail> batchDetailList, string detailCode)
        {
            // An empty value is an error only when the batch program marks that attribute as
            // manual input; a missing program entry or another input type lets it pass.
            if (attribute == null || string.IsNullOrEmpty(attribute.ToString()))
            {
                ItemBatchProgramDetail itemBatchProgramDetail = batchDetailList.FirstOrDefault(p => p.Code == detailCode);
                if (itemBatchProgramDetail != null && itemBatchProgramDetail.InputType == InputType.MANUALINPUT)
                {
                    throw new ValidationException("ASN明细行的物料编码为:[{0}]的批次属性:[{1}]为必填项".L10nFormat(lineNo, itemBatchProgramDetail.Name));
                }
            }
        }

        public virtual void UnAuditPtAsn(List<double> asnIdList)
        {
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想取消审核的ASN单不存在于系统！".L10N());
            }
            // Cancelling the audit is allowed only from Audit; a Prepared or Delivered ASN must be
            // moved back first.
            List<string> asnNoList = asnList.Where(p => p.PrepareState != GoodsPrepareState.Audit).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号:{0}备货进度不是审核状态，不能进行取消审核操作！".L10nFormat(string.Join(",", asnNoList)));
            }
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                asnList.ForEach(p => p.PrepareState = GoodsPrepareState.Save);
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }

        public virtual void DeliveryPtAsn(List<double> asnIdList)
        {
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想发货的ASN单不存在于系统！".L10N());
            }
            // Shipping is allowed from Audit or Prepared. Prepared means an appointment exists,
            // which the supplier check below relies on.
            List<string> asnNoList = asnList.Where(p => p.PrepareState != GoodsPrepareState.Audit && p.PrepareState != GoodsPrepareState.Prepared).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号:{0}备货进度不是审核或已预约，不能进行发货操作！".L10nFormat(string.Join(",", asnNoList)));
            }
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                asnList.ForEach(p =>
                {
                    //存在供应商需求且供应商需求启用预约审核验证
                    if (p.SupplierId.HasValue)
                    {
                        SupplierRequire supplierRequire = AppRuntime.Service.Resolve<SupplierExtController>().GetSupplierRequire(p.SupplierId.Value);
                        // The check looks at every ASN in the batch, not just p, so one
                        // Audit-state ASN in the list blocks delivery of any ASN whose supplier
                        // has appointment enabled, even one already Prepared.
                        bool validateStatus = supplierRequire != null && supplierRequire.IsEnableAppoint != null && supplierRequire.IsEnableAppoint.Value && asnList.Where(x => x.PrepareState == GoodsPrepareState.Audit).ToList().Count > 0 ? true : false;
                        if (validateStatus)
                        {
                            throw new ValidationException("ASN单:【{0}】的供应商【{1}】启用了预约,备货进度为审核不能进行发货!".L10nFormat(p.No, p.Supplier.Code));
                        }
                    }

                    // Serial numbers are validated inside the transaction, so any mismatch aborts
                    // shipping for the whole batch.
                    this.ValidatePtAsnSn(p, p.AsnDetailList);
                    p.PrepareState = GoodsPrepareState.Delivery;
                    p.ShipmentDate = DateTime.Now;
                    p.ShipmenterId = AppRuntime.IdentityId;
                });
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }

        public virtual void ValidatePtAsnSn(Asn asn, EntityList<AsnDetail> asnDetailList)
        {
            List<double> itemidList = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
            EntityList<ItemStockData> itemStockDataList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemidList);
            // ToDictionary throws if the stock data returns more than one row for the same item.
            Dictionary<double, ItemStockData> itemStockDataDict = itemStockDataList.ToDictionary(p => p.ItemId, p => p);
            this.ValidatePtAsnSnData(asnDetailList, itemStockDataDict);
        }

        private void ValidatePtAsnSnData(EntityList<AsnDetail> asnDetailList, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            EntityList<AsnSn> asnSnLists = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDetailList.Select(a => a.Id).ToList());
            asnDetailList.ForEach(p =>
            {
                List<AsnSn> asnSnLintsTemp = asnSnLists.Where(a => a.AsnDetailId == p.Id).ToList();
                // Lines without imported serial numbers skip all serial checks.
                if (asnSnLintsTemp.Any())
                {
                    decimal asnSnqty = asnSnLintsTemp.Sum(c => c.Qty);
                    // The serial quantities must add up to the line's expected quantity, e.g. 3
                    // serials of 2 each match an expected 6.
                    if (p.ExpectQty != asnSnqty)
                        throw new ValidationException("ASN明细行【{0}】送货数量【{1}】与导入的序列号数量【{2}】不相等,不能进行发货操作!".L10nFormat(p.LineNo, p.ExpectQty, asnSnqty));

                    if (asnSnLintsTemp.Any(q => q.ItemId != p.ItemId))
                        throw new ValidationException("ASN明细行【{0}】的物料编码与导入的序列号物料编码不一致".L10nFormat(p.LineNo));

                    List<string> snList = asnSnLintsTemp.Select(c => c.SN).ToList();
                    List<LabelBaseDataExt> labelBaseDataExts = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(snList, false);

                    // The lot check applies only when labels are found; serials unknown to the
                    // label table pass it.
                    if (labelBaseDataExts.Count > 0 && labelBaseDataExts.Any(q => q.Lot != p.Lot))
                        throw new ValidationException("ASN明细行【{0}】的批次与序列号在标签表中的批次不一致".L10nFormat(p.LineNo));

                    if (p.IsEncodingDisk)
                    {
                        this.ValidatePtAsnSnDataDisk(p);
                    }
                    else
                    {
                        this.ValidatePtAsnSnDataNoDisk(labelBaseDataExts.ToList(), asnSnqty);
                    }
                }
            });
        }

        private void ValidatePtAsnSnDataDisk(AsnDetail p)
        {
            EntityList<AsnDisk> asnDiskList = AppRuntime.Service.Resolve<AsnService>().GetAsnDiskListData(p.Id, true);
            // For disk-encoded lines each LPN is checked on its own: its serial quantities must
            // equal the summed quantity of the topmost packages of those serials.
            if (asnDiskList.Count > 0)
            {
                asnDiskList.ForEach(c =>
                {
                    EntityList<AsnSn> asnSnList = AppRuntime.Service.Resolve<AsnService>().GetAsnSnByLpn(p.Id, c.Lpn);
                    // Serials are de-duplicated before the label lookup, but qty is summed over
                    // all serial rows, so duplicates still count toward qty.
                    List<string> snList = asnSnList.Select(s => s.SN).Distinct().ToList();
                    List<LabelBaseData> labelBaseDataList = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(snList);
                    decimal qty = asnSnList.Sum(s => s.Qty);
                    decimal labelQty = labelBaseDataList.Sum(s => s.Qty);
                    if (labelBaseDataList.Count > 0 && labelQty != qty)
                        throw new ValidationException("LPN:[{0}]序列号汇总数量:[{1}]与最上级包装数量:[{2}]不相等".L10nFormat(c.Lpn, qty, labelQty));
                });
            }
        }

        private void ValidatePtAsnSnDataNoDisk(List<LabelBaseDataExt> labels, decimal qty)
        {
            var packageNoList = new List<string>();
            labels.ForEach(q =>
            {
                if (q.PackageNo.IsNotEmpty())
                    packageNoList.Add(q.PackageNo);
                else
                    packageNoList.Add(q.No);
            });
            List<LabelBaseData> labelBaseDataList = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(packageNoList);
            decimal totolQty = qty;
            decimal labelQty = labelBaseDataList.Sum(c => c.Qty);
            // With no topmost packages found, the quantity comparison is skipped.
            if (labelBaseDataList.Count > 0 && labelQty != totolQty)
                throw new ValidationException("序列号汇总数量:[{0}]与最上级包装数量:[{1}]不相等".L10nFormat(totolQty, labelQty));
        }

        public virtual void UnDeliveryPtAsn(List<double> asnIdList)
        {
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想取消发货的ASN单不存在于系统！".L10N());
            }
            List<string> asnNoList = asnList.Where(p => p.PrepareState != GoodsPrepareState.Delivery).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}不是发货状态，不能进行取消发货操作！".L10nFormat(string.Join(",", asnNoList)));
            }
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                asnList.ForEach(p =>
                {
                    // Returning to Prepared depends on the appointment having a confirm result;
                    // otherwise the ASN goes back to Audit, which is the reverse of the two states
                    // DeliveryPtAsn accepts.
                    AsnSchedule asnSchedule = AppRuntime.Service.Resolve<AsnService>().GetAsnSchedule(p.Id);
                    if (asnSchedule != null && asnSchedule.AppointConfirmResult != null)
                    {
                        p.PrepareState = GoodsPrepareState.Prepared;
                    }
                    else
                    {
                        p.PrepareState = GoodsPrepareState.Audit;
                    }
                    // Shipper and shipment date are cleared so that a later delivery records fresh
                    // values.
                    p.Shipmenter = null;
                    p.ShipmenterId = null;
                    p.ShipmentDate = null;
                });
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }
    }
}
