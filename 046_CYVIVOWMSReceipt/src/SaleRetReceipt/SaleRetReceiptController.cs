/*
 * Drives relabelling of sales-return ASN details. It finds outbound labels matching a return line,
 * records the chosen ones as PackingLabelSaleRet rows, and on submission writes the entered
 * quantities and sizes back to those labels and their pallet labels. Submission also creates one
 * AsnSn per selected label, moves their serials to forced outbound, and sets the ASN detail's
 * actual quantity. AddToPackingLabelSaleRet must run before SubmitReLabelSaleRetAsnDetail, which
 * refuses an empty or already submitted selection.
 */
#region imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;

#endregion

namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
    public class SaleRetReceiptController: DomainController
    {
        public virtual EntityList<PackingLabelEx> GetPackingLabels(double asnDtlId)
        {         

            // The ASN's Remark serves as the shipping order number, and the detail's item code as
            // the item filter, in the query below.
            var srtAsnDtl = RF.GetById<SaleRetAsnDetail>(asnDtlId, new EagerLoadOptions().LoadWithViewProperty());
            // Keeps labels whose serial is in the 已出库 state and traces each serial to its shipping
            // order line. It keeps only lines whose order number equals the ASN Remark and whose
            // item code matches the return line.
            var pls =this.Query<PackingLabelEx>().Join<PackingLabelSn>((a, psn) => a.No == psn.Sn && psn.SNState == SNState.已出库).
                           Join<ShippingOrderSn>((a,b) => a.No == b.SN).Join<ShippingOrderSn, ShippingOrderDetail>((b, c) => b.ShippingOrderDetailId == c.Id).
                           Where<ShippingOrderDetail>((a,c)=>c.OrderNo == srtAsnDtl.Asn.Remark && c.Item.Code == srtAsnDtl.Item.Code).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return pls;
        }

        public virtual EntityList<PackingLabelSaleRet> GetPackingLabelSaleRet(double asnDtlId)
        {
            var psr = this.Query<PackingLabelSaleRet>().Where(p => p.SaleRetAsnDetailId == asnDtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return psr;
        }

        public virtual void SubmitReLabelSaleRetAsnDetail(double asnId, double asnDtlId)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var packLabelSaleRetList = this.Query<PackingLabelSaleRet>().Where(p => p.SaleRetAsnId == asnId && p.SaleRetAsnDetailId == asnDtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                // Checks run in order: something is selected, nothing is already submitted, and at
                // least one row is flagged for return inspection.
                if(packLabelSaleRetList.Count() == 0) throw new ValidationException("已选标签明细为空".L10N());
                if(packLabelSaleRetList.Any( p=> p.IsSubmit)) throw new ValidationException("不能重复提交".L10N());
                if (!packLabelSaleRetList.Any(p => p.IsSaleRetInspect)) throw new ValidationException("没有客退抽检，不能提交".L10N());
                var psnSrv = AppRuntime.Service.Resolve<PackingLabelSnService>();
                // Rows without ActualQty leave their label untouched here, but they still get an
                // AsnSn and are marked submitted below.
                foreach (var packLabelSaleRet in packLabelSaleRetList.Where(p => p.ActualQty.HasValue).ToList())
                {
                    var packLabel = packLabelSaleRet.PackingLabelEx;
                    var oldQty = packLabel.Qty;
                    packLabel.Qty = packLabelSaleRet.ActualQty.Value;
                    packLabel.ActualVolumeLong = packLabelSaleRet.ActualVolumeLong;
                    packLabel.ActualWidth = packLabelSaleRet.ActualWidth;
                    RepositoryFactory.Save(packLabel);
                    if (packLabel.PackageNo.IsNotEmpty())
                    {
                        var palletLabel = Query<PackingLabelEx>().Where(p => p.No == packLabel.PackageNo).FirstOrDefault();
                        if (palletLabel != null)
                        {
                            // The pallet label absorbs the change: old 100, actual 80 and pallet
                            // 500 gives 500 - (100 - 80) = 480, and an actual above the old
                            // quantity raises the pallet.
                            palletLabel.Qty = palletLabel.Qty - (oldQty - packLabelSaleRet.ActualQty.Value);
                            RepositoryFactory.Save(palletLabel);
                        }
                    }
                }
                // Re-read so each row's label carries the quantities saved above before they are
                // copied to AsnSn and summed.
                packLabelSaleRetList = this.Query<PackingLabelSaleRet>().Where(p => p.SaleRetAsnId == asnId && p.SaleRetAsnDetailId == asnDtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (var packlabel in packLabelSaleRetList)
                {
                    AsnSn asnSn = new AsnSn();
                    asnSn.LineNo = packlabel.SaleRetAsnDetail.LineNo;
                    asnSn.PackageNo = packlabel.PackingLabelEx.PackageNo;
                    asnSn.Lpn = "";
                    asnSn.SN = packlabel.PackingLabelEx.No;
                    asnSn.Qty = packlabel.PackingLabelEx.Qty;
                    asnSn.ItemId = packlabel.PackingLabelEx.ItemId.Value;
                    asnSn.AsnId = packlabel.SaleRetAsnId;
                    asnSn.AsnDetailId = packlabel.SaleRetAsnDetailId;
                    asnSn.ItemExtPropName = packlabel.PackingLabelEx.ItemExtPropName;
                    asnSn.InspectionResult = AsnSnInspectionResult.None;
                    // Only rows flagged for return inspection get IsOutboundComfirm set to true.
                    if (packlabel.IsSaleRetInspect)
                        asnSn.IsOutboundComfirm = true;
                    else
                        asnSn.IsOutboundComfirm = false;

                    RepositoryFactory.Save(asnSn);
                }

                // Location data is looked up by every selected label number, and the returned ids
                // are moved to the 强制出库 state.
                var packLabelSnLocationData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(packLabelSaleRetList.Select(a => a.PackingLabelEx.No).ToList(), null);

                psnSrv.UpdatePackingLabelSnState(packLabelSnLocationData.Select(p => p.Id).ToList(), SNState.强制出库);

                foreach (var i in packLabelSaleRetList)
                {
                    i.IsSubmit = true;
                    RepositoryFactory.Save(i);
                }
                
                var asnDetail= RF.GetById<AsnDetail>(asnDtlId);
                // The detail's actual quantity becomes the sum of the labels' saved quantities,
                // e.g. 80 + 50 = 130.
                asnDetail.ActualQty = packLabelSaleRetList.Sum(a => a.PackingLabelEx.Qty);
                RepositoryFactory.Save(asnDetail);
                // Reached only when every step has succeeded; an exception earlier leaves the
                // scope without Complete being called.
                scope.Complete();

            }
        }

        public virtual void AddToPackingLabelSaleRet(List<PackingLabelEx> labelList, double asnId, double asnDtlId)
        {
            foreach(var label in labelList)
            {
                // Each label is checked just before it is saved, so a label already added, or
                // repeated in the list, throws on its second occurrence after the earlier labels
                // have been saved.
                ValidPackingLabelSaleRet(asnId, asnDtlId, label.No);
                var packLabelNoRepair = new PackingLabelSaleRet();
                packLabelNoRepair.SaleRetAsnId = asnId;
                packLabelNoRepair.SaleRetAsnDetailId = asnDtlId;
                packLabelNoRepair.PackingLabelExId = label.Id;               
                packLabelNoRepair.IsSubmit = false;
                packLabelNoRepair.ActualVolumeLong = label.ActualVolumeLong;
                packLabelNoRepair.ActualWidth = label.ActualWidth;
                // The quantity comes from the label's NewQty, not from its Qty.
                packLabelNoRepair.ActualQty = label.NewQty;
                RepositoryFactory.Save(packLabelNoRepair);
            }
        }

        private void ValidPackingLabelSaleRet(double asnId, double asnDtlId, string sn)
        {
            var plpr = this.Query<PackingLabelSaleRet>().Where(p => p.SaleRetAsnId == asnId && p.SaleRetAsnDetailId == asnDtlId && p.PackingLabelEx.No == sn).FirstOrDefault();
            if (plpr != null)
            {
                throw new ValidationException("标签[{0}]已经添加".L10nFormat(sn));
            }
        }
    }
}
