/*
 * Runs before a sale-return ASN detail is saved. On insert or modify it fills in the batch code
 * (Lot), then checks that lot against the other detail lines of the ASN. On delete it passes the
 * linked purchase order detail to AsnService.UpdatePurchaseOrderState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.DataSync;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt {
    [DisplayName("销售退库收货明细保存前事件")]
    [Description("销售退库收货明细保存前生成批次编码、回写采购订单")]
    public class SaleRetAsnDetailSubmitting : OnSubmitting<SaleRetAsnDetail> {
        protected override void Invoke(SaleRetAsnDetail entity, EntitySubmittingEventArgs e) {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Modify) {
                // A Lot equal to the property's own name is treated as a placeholder, and a real
                // batch code is generated in its place.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name) {
                    // If the ASN has no supplier, an empty supplier code is passed on rather than
                    // reading Code from null.
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                }

                if (e.Action == SubmitAction.Modify)
                {
                    // Loads the stored row by Id so the saved LotAtt04 can be compared with the
                    // incoming value.
                    var detail = entity.Id.GetById<AsnDetail>();//获取之前的物料信息
                    var batchP= AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(detail.ItemId);
                     // The lot is only rebuilt when the item's batch program is product-lot based
                     // and LotAtt04 has changed. For example, if it changed from "A" to "B", Lot
                     // becomes "B"; if it was cleared, a fresh code is generated.
                     if (batchP != null && batchP.IsProductLot && entity.LotAtt04!=detail.LotAtt04)
                     {
                         if (entity.LotAtt04.IsNotEmpty())
                         {
                             entity.Lot = entity.LotAtt04;//赋值批次
                         }
                         else
                         {
                             var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                             entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                         }
                     }
                }
                // A Lot of "LotDefault" skips the lot check against the ASN's detail list.
                if (entity.Lot != "LotDefault") {
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId,
                                                                                    entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList(), entity);
                }
            }

            if (e.Action == SubmitAction.Delete) {
                // Only a present, positive purchase order detail id triggers the update; null or 0
                // skips it.
                if (entity.PurchaseOrderDetailId.HasValue && entity.PurchaseOrderDetailId > 0) {
                    var sevice = AppRuntime.Service.Resolve<AsnService>();
                    sevice.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, new List<double> { entity.Id }, 1, null);
                }
            }
        }
    }
}
