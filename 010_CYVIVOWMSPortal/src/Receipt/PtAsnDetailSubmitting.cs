/*
 * Runs before a PtAsnDetail is saved. On insert or update it fills in the lot: a Lot that holds
 * the LotProperty name is replaced by a code from AsnService.GetBatchProgramCode, and on insert an
 * IsProductLot item may take LotAtt04 as its lot. Unless the lot ends up as "LotDefault",
 * AsnService.CheckLotItem then checks it against the details of the parent ASN. When a detail
 * linked to a purchase order detail is deleted, AsnService.UpdatePurchaseOrderState is called with
 * both ids.
 */
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using System.Collections.Generic;
using System;
using CYVIVO.Core.Items;
using CYVIVO.WMS.Labels;
using System.Linq;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN明细保存前事件")]
    [Description("ASN明细保存前生成批次编码、回写采购订单")]
    public class PtAsnDetailSubmitting : OnSubmitting<PtAsnDetail>
    {
        protected override void Invoke(PtAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert)
            {
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    // GetBatchProgramCode receives the supplier code as its second argument, or an
                    // empty string when the ASN has no supplier.
                    var strWarehouse = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, strWarehouse, entity.AsnId);
                }
                if (e.Action == SubmitAction.Insert)//前台通过SubmitObject来判断
                {
                    var oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    var itembatchprogram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(entity.ItemId);
                    // Applies only to items whose batch program has IsProductLot set, and only
                    // when LotAtt04 differs from the stored row (a new row has none, so it applies
                    // when LotAtt04 is set). A non-empty LotAtt04 becomes the lot; an empty one gets
                    // a generated code.
                    if (itembatchprogram != null && itembatchprogram.IsProductLot
                     && entity.LotAtt04 != oldEntity?.LotAtt04)
                    {
                        if (entity.LotAtt04.IsNotEmpty())
                            entity.Lot = entity.LotAtt04;
                        else
                        {
                            var strWarehouse1 = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, strWarehouse1, entity.AsnId);
                        }

                    }
                }
                // Comes after both lot assignments, so CheckLotItem sees the final Lot; the parent
                // ASN's AsnDetailList is converted to BaseAsnDetail and passed along with this
                // detail.
                if (entity.Lot != "LotDefault")
                {
                    var asnDetailList = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, asnDetailList, entity);
                }
            }
            // A delete whose PurchaseOrderDetailId is null or zero skips the write-back.
            if (e.Action == SubmitAction.Delete && entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
            {
                var AsnService = AppRuntime.Service.Resolve<AsnService>();
                List<double> poDetailIds = new List<double>();
                poDetailIds.Add(entity.PurchaseOrderDetailId.Value);
                List<double> asnDetailIds = new List<double>
                {
                    entity.Id
                };
                // Each list holds one id, the purchase order detail id and the deleted ASN detail
                // id; the last two arguments are passed as null.
                AsnService.UpdatePurchaseOrderState(poDetailIds, asnDetailIds, null, null);
            }
        }




    }
}
