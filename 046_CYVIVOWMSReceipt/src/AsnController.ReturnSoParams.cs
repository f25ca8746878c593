/*
 * Turns an inbound notice's unqualified quantities into return-order parameters, appending request
 * lines and return lines to a caller-supplied ReturnSoParam. Delivery-based returns spread each
 * detail's unqualified quantity over the matching delivery lines, each up to that line's
 * outstanding fail quantity, and save the raised ReturnQty on each delivery line touched.
 * Document-based returns check each detail against its purchase order line and take the order ids
 * straight from the detail. Both paths build the package lines the same way: per-disk lines with a
 * positive receive quantity for disk-encoded details, otherwise one line carrying the detail's Lpn
 * or "*".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Packages;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.EventMessages.MES;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        #region 送货单退货

        /// <summary>
        /// Delivery-based variant: the allocation loop fills ReqDtlDatas first, and the return line
        /// built afterwards reads back the first request line for the same ASN detail.
        /// </summary>
        private void GetDeliveryReturnSoParam(Asn asn, EntityList<AsnDetail> asnDtlList, EntityList<AsnDisk> asnDisks, ReturnSoParam returnSoParam)
        {
            #region 获取相关数据

            List<double> deliveryDetailIds = asn.AsnDeliveryDetailList.Select(p => p.Id).Distinct().ToList();
            // Delivery lines without a purchase order line are left out here, so their poDtl
            // lookup below yields null and skips the order-level check.
            List<double> poDtlIds = asn.AsnDeliveryDetailList.Where(p => p.PurchaseOrderDetailId != null).Select(p => p.PurchaseOrderDetailId.Value).Distinct().ToList();

            EntityList<PO.PurchaseOrders.PurchaseOrderDetail> poDtlList = Resolve<PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIds);
            // The delivery details are reloaded by id, and it is these loaded entities whose
            // ReturnQty is raised and saved, not the entries in asn.AsnDeliveryDetailList.
            EntityList<AsnDeliveryDetail> deliveryDetails = Resolve<AsnService>().GetAsnDeliveryDetails(deliveryDetailIds);

            #endregion 获取相关数据

            // Declared outside the per-detail lambda but assigned in both allocation branches
            // before each use, so no value leaks between details.
            decimal curReturnQty = 0;
            asnDtlList.ForEach(dtl =>
            {
                #region 退货数量分摊

                var returnQty = dtl.UnQualifiedQty.GetValueOrDefault();
                // Candidate delivery lines are matched only on LineNo against the detail's
                // DeliveryLineNo and are consumed in the order returned.
                var details = deliveryDetails.Where(p => p.LineNo == dtl.DeliveryLineNo).ToList();
                for (int i = 0; i < details.Count; i++)
                {
                    AsnDeliveryDetail asnDeliveryDtl = details[i];
                    // Outstanding returnable quantity on this delivery line; a null FailQty counts
                    // as 0, so such a line is skipped.
                    var deliveryReturnQty = asnDeliveryDtl.FailQty.GetValueOrDefault() - asnDeliveryDtl.ReturnQty;
                    if (deliveryReturnQty <= 0) continue;
                    // Tested after the outstanding check, so a detail with zero unqualified
                    // quantity stops at the first line that still has room and allocates nothing.
                    if (returnQty <= 0) break;
                    var poDtl = poDtlList.FirstOrDefault(p => p.Id == asnDeliveryDtl.PurchaseOrderDetailId);
                    // The check uses the line's whole outstanding quantity, not just the share
                    // taken from it, against the order line's UnCreateReturnQty; it is skipped
                    // when no order line was found.
                    if (poDtl != null && deliveryReturnQty > poDtl.UnCreateReturnQty) throw new ValidationException("送货明细最大退货数:[{0}]大于采购订单:[{1}]明细:[{2}]的未建单可退货数:[{3}],不能退货".L10nFormat(deliveryReturnQty, poDtl.PurchaseOrderNo, poDtl.LineNo, poDtl.UnCreateReturnQty));
                    // Example: returnQty 10 over lines with outstanding 4 and 8; the first takes 4
                    // (else branch, 6 left), the second takes 6 (this branch), and returnQty ends
                    // at 0.
                    if (deliveryReturnQty >= returnQty) //账单可退货数>=数量
                    {
                        asnDeliveryDtl.ReturnQty += returnQty;
                        curReturnQty = returnQty;
                        returnQty = 0;
                    }
                    else
                    {
                        asnDeliveryDtl.ReturnQty += deliveryReturnQty;
                        curReturnQty = deliveryReturnQty;
                        returnQty -= deliveryReturnQty;
                    }

                    // The raised ReturnQty is saved for each line as soon as it is allocated,
                    // before the return lines are built.
                    RepositoryFactory.Save(asnDeliveryDtl);

                    // One request line per allocation, so a single ASN detail split over several
                    // delivery lines yields several request lines tied by AsnDtlId.
                    returnSoParam.ReqDtlDatas.Add(new ReturnSoReqDtlData
                    {
                        AsnDeliveryDetailId = asnDeliveryDtl.Id,
                        ItemId = asnDeliveryDtl.ItemId,
                        PoDtlId = asnDeliveryDtl.PurchaseOrderDetailId,
                        PoId = poDtl?.PurchaseOrderId,
                        ReturnQty = curReturnQty,
                        ItemExtProp = dtl.ItemExtProp,
                        ItemExtPropName = dtl.ItemExtPropName,
                        AsnDtlId = dtl.Id

                    });
                }

                #endregion 退货数量分摊

                #region 构造退货数据

                ReturnSoDtlData retDtlData = new ReturnSoDtlData();
                retDtlData.AsnDtlId = dtl.Id;
                retDtlData.LineNo = dtl.LineNo;
                retDtlData.ItemId = dtl.ItemId;
                retDtlData.LotCode = dtl.Lot;
                retDtlData.OrderNo = asn.No;
                retDtlData.ProjectNo = asn.ProjectNo;
                retDtlData.TaskNo = asn.TaskNo;
                // Uses the full unqualified quantity, even when the delivery lines could not
                // absorb all of it.
                retDtlData.ReturnQty = dtl.UnQualifiedQty.GetValueOrDefault();
                retDtlData.ItemExtProp = dtl.ItemExtProp;
                retDtlData.ItemExtPropName = dtl.ItemExtPropName;
                retDtlData.ItemPackageRuleId = dtl.ItemPackageRuleId;
                retDtlData.ItemPackageRuleDetailId = dtl.ItemPackageRuleDetailId;
                retDtlData.SampleDestructQty = dtl.SampleDestructQty;      //样本破坏数
                retDtlData.SourceKey = dtl.SourceKey;

                if (dtl.IsEncodingDisk)
                {
                    // Disk-encoded details list each received disk with its advised storage
                    // location; a missing location becomes 0.
                    asnDisks.Where(t => t.AsnDetailId == dtl.Id && t.ReceiveQty.GetValueOrDefault() > 0)
                         .ForEach(p =>
                         {
                             retDtlData.Lpns.Add(new ReturnLpnData
                             {
                                 Lpn = p.Lpn,
                                 RecQty = p.ReceiveQty.GetValueOrDefault(),
                                 LocId = p.AdviseStorageLocationId.GetValueOrDefault()
                             });
                         });
                }
                else
                {
                    // "*" stands in as the package id when the detail carries no Lpn, and the
                    // whole unqualified quantity goes on that single line.
                    string lpn = "*";
                    if (dtl.Lpn.IsNotEmpty())
                        lpn = dtl.Lpn;
                    retDtlData.Lpns.Add(new ReturnLpnData
                    {
                        Lpn = lpn,
                        RecQty = dtl.UnQualifiedQty.GetValueOrDefault(),
                        LocId = dtl.ReceiveStorageLocationId
                    });
                }

                // Only the first matching request line is used, so when the quantity was split,
                // the return line carries just the first delivery line's order and delivery ids.
                var reqDtlData = returnSoParam.ReqDtlDatas.FirstOrDefault(p => p.AsnDtlId == dtl.Id);
                if (reqDtlData != null)
                {
                    retDtlData.PoDtlId = reqDtlData.PoDtlId;
                    retDtlData.PoId = reqDtlData.PoId;
                    retDtlData.AsnDeliveryDetailId = reqDtlData.AsnDeliveryDetailId;
                }

                returnSoParam.ReturnSoDtlDatas.Add(retDtlData);
                #endregion 构造退货数据
            });

        }
        #endregion 送货单退货

        #region 单据退货
        /// <summary>
        /// Document-based variant: no allocation or saving; each ASN detail maps to exactly one
        /// return line, after a per-detail validation.
        /// </summary>
        private void GetDtlReturnSoParam(Asn asn, EntityList<AsnDetail> asnDtlList, EntityList<AsnDisk> asnDisks, ReturnSoParam returnSoParam)
        {
            #region 获取相关数据

            List<double> poDtlIds = asnDtlList.Where(p => p.PurchaseOrderDetailId != null).Select(p => p.PurchaseOrderDetailId.Value)
                .Distinct().ToList();

            EntityList<PO.PurchaseOrders.PurchaseOrderDetail> poDtlList = Resolve<PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIds);

            #endregion 获取相关数据

            asnDtlList.ForEach(dtl =>
            {
                var poDtl = poDtlList.FirstOrDefault(p => p.Id == dtl.PurchaseOrderDetailId);
                // Throws on the first detail whose unqualified quantity exceeds the order line's
                // UnCreateReturnQty, ending the whole build; details without a matching order line
                // skip the check.
                if (poDtl != null && dtl.UnQualifiedQty.GetValueOrDefault() > poDtl.UnCreateReturnQty) throw new ValidationException("不合格数:[{0}]超过采购订单明细的未建单可退货数:[{1}]，请手动退货".L10nFormat(dtl.UnQualifiedQty, poDtl.UnCreateReturnQty));

                #region 构造退货数据

                ReturnSoDtlData retDtlData = new ReturnSoDtlData();
                retDtlData.AsnDtlId = dtl.Id;
                retDtlData.LineNo = dtl.LineNo;
                retDtlData.ItemId = dtl.ItemId;
                retDtlData.LotCode = dtl.Lot;
                retDtlData.OrderNo = asn.No;
                retDtlData.ProjectNo = asn.ProjectNo;
                retDtlData.TaskNo = asn.TaskNo;
                retDtlData.ReturnQty = dtl.UnQualifiedQty.GetValueOrDefault();
                // The order ids come directly from the ASN detail, unlike the delivery path, which
                // copies them from a request line.
                retDtlData.PoDtlId = dtl.PurchaseOrderDetailId;
                retDtlData.PoId = dtl.PurchaseOrderId;
                retDtlData.ItemExtProp = dtl.ItemExtProp;
                retDtlData.ItemExtPropName = dtl.ItemExtPropName;
                retDtlData.ItemPackageRuleId = dtl.ItemPackageRuleId;
                retDtlData.ItemPackageRuleDetailId = dtl.ItemPackageRuleDetailId;
                retDtlData.SampleDestructQty = dtl.SampleDestructQty;      //样本破坏数
                retDtlData.SourceKey = dtl.SourceKey;

                if (dtl.IsEncodingDisk)
                {
                    asnDisks.Where(t => t.AsnDetailId == dtl.Id && t.ReceiveQty.GetValueOrDefault() > 0)
                         .ForEach(p =>
                         {
                             retDtlData.Lpns.Add(new ReturnLpnData
                             {
                                 Lpn = p.Lpn,
                                 RecQty = p.ReceiveQty.GetValueOrDefault(),
                                 LocId = p.AdviseStorageLocationId.GetValueOrDefault()
                             });
                         });
                }
                else
                {
                    string lpn = "*";
                    if (dtl.Lpn.IsNotEmpty())
                        lpn = dtl.Lpn;
                    retDtlData.Lpns.Add(new ReturnLpnData
                    {
                        Lpn = lpn,
                        RecQty = dtl.UnQualifiedQty.GetValueOrDefault(),
                        LocId = dtl.ReceiveStorageLocationId
                    });
                }

                // No request lines are added on this path; ReqDtlDatas keeps whatever the caller
                // put there.
                returnSoParam.ReturnSoDtlDatas.Add(retDtlData);
                #endregion 构造退货数据
            });
        }


        #endregion 单据退货
    }
}
