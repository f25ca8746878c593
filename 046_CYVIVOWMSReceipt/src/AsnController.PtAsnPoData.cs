/*
 * Helpers for the ASN controller that create and check receiving notices tied to purchase orders.
 * One fills a new ASN header from a purchase order, using a generated id and number and fixed
 * default values. One recomputes purchase order line quantities from the ASN lines that reference
 * them. Two validate input: a required batch attribute, and per LPN, serial-number totals against
 * the top-level packing label.
 */
namespace CYVIVO.WMS.Receipt
{
    using CYVIVO;
    using CYVIVO.Core;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages;
    using CYVIVO.Inventory;
    using CYVIVO.LES;
    using CYVIVO.Packages;
    using CYVIVO.PO;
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
            asn.GenerateId();
            asn.OrderType = OrderType.ASN;
            asn.DeliveryDate = DateTime.Now;
            asn.AsnSource = AsnSource.GateWay;
            asn.PriorityType = PriorityType.Normal;
            asn.AsnState = AsnState.Save;
            // The purchase order's receiving warehouse wins. Only when it is null is the argument
            // used, and a null argument then gives 0.
            asn.WarehouseId = purchaseOrder.ReceivingWarehouseId ?? warehouseId.GetValueOrDefault();
            asn.SupplierId = purchaseOrder.SupplierId;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.ProjectNo = "*";
            asn.TaskNo = "*";
            asn.PrepareState = GoodsPrepareState.Save;
            // OrderType is set before this call because GetAsnNo takes it to produce the number.
            asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
        }

        private void UpdatePoState(EntityList<PurchaseOrderDetail> purchaseOrderDetailList)
        {
            List<double?> detailIdList = new List<double?>();
            purchaseOrderDetailList.ForEach(q => detailIdList.Add(q.Id));
            // One query loads the ASN lines for every given PO line; they are then split per PO
            // line in memory.
            EntityList<AsnDetail> asnDetaiList = Query<AsnDetail>().Where(p => detailIdList.Contains(p.PurchaseOrderDetailId)).ToList();
            decimal receiveQty = 0;
            foreach (PurchaseOrderDetail poDetail in purchaseOrderDetailList)
            {
                List<AsnDetail> asnDetaiListTemp = asnDetaiList.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();

                // A PO line with no ASN line is neither changed nor saved.
                if (asnDetaiListTemp.Count > 0)
                {
                    // Received counts the actual quantity of ASN lines past Save and Audit and not
                    // cancelled. ActualQty.Value throws if such a line has no actual quantity.
                    List<AsnDetail> asnDetailList = asnDetaiListTemp.Where(p => p.AsnState != AsnState.Save && p.AsnState != AsnState.Audit && p.AsnState != AsnState.Cancel).ToList();
                    receiveQty = asnDetailList.Sum(p => p.ActualQty.Value);
                    poDetail.ReceiveQty = receiveQty;
                    poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty;
                    poDetail.NotReceiveQty = poDetail.NotReceiveQty < 0 ? 0 : poDetail.NotReceiveQty;
                    // Delivered is the expected quantity of lines still in Save or Audit. Example:
                    // Quantity 100, received 30, pending 50 gives NotReceive 70 and UnDelivered
                    // 20. UnDelivered is not clamped, so received 120 gives 0 − 50 = −50.
                    poDetail.DeliveredQty = asnDetaiListTemp.Where(p => p.AsnState == AsnState.Save || p.AsnState == AsnState.Audit).Sum(p => p.ExpectQty);
                    poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;
                    RepositoryFactory.Save(poDetail);
                }
            }
        }

        public virtual void ValidateLotAttribute(object attribute, string lineNo, EntityList<ItemBatchProgramDetail> batchDetailList, string detailCode)
        {
            // Null, or a value whose ToString is empty, triggers the check; whitespace passes. It
            // throws only if a batch detail with this code exists and needs manual input.
            if (attribute == null || string.IsNullOrEmpty(attribute.ToString()))
            {
                ItemBatchProgramDetail itemBatchProgramDetail = batchDetailList.FirstOrDefault(p => p.Code == detailCode);
                if (itemBatchProgramDetail != null && itemBatchProgramDetail.InputType == InputType.MANUALINPUT)
                {
                    throw new ValidationException("ASN明细行的物料编码为:[{0}]的批次属性:[{1}]为必填项".L10nFormat(lineNo, itemBatchProgramDetail.Name));
                }
            }
        }

        private void ValidatePtAsnSnDataDisk(AsnDetail p)
        {
            EntityList<AsnDisk> asnDiskList = AppRuntime.Service.Resolve<AsnService>().GetAsnDiskListData(p.Id, true);
            if (asnDiskList.Count > 0)
            {
                asnDiskList.ForEach(c =>
                {
                    EntityList<AsnSn> asnSnList = AppRuntime.Service.Resolve<AsnService>().GetAsnSnByLpn(p.Id, c.Lpn);
                    // Serials are de-duplicated for the label lookup, but the quantity is summed
                    // over every serial record.
                    List<string> snList = asnSnList.Select(s => s.SN).Distinct().ToList();
                    List<LabelBaseData> labelBaseDataList = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(snList);
                    decimal qty = asnSnList.Sum(s => s.Qty);
                    decimal labelQty = labelBaseDataList.Sum(s => s.Qty);
                    // When no label is found for the serials, the LPN passes without comparison.
                    if (labelBaseDataList.Count > 0 && labelQty != qty)
                        throw new ValidationException("LPN:[{0}]序列号汇总数量:[{1}]与最上级包装数量:[{2}]不相等".L10nFormat(c.Lpn, qty, labelQty));
                });
            }
        }
    }
}
