/*
 * Runs before a finished-goods ASN detail is submitted. On insert or update it fills in the lot: a
 * placeholder lot is replaced by a code from AsnService. On update, a changed LotAtt04 for an item
 * whose batch program is product-lot based either becomes the new lot or triggers regeneration.
 * Unless the lot is "LotDefault", the lot is then checked against the whole ASN's detail list. On
 * delete, a linked purchase order detail has its state updated through AsnService.
 */
using CYVIVO;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.WMS.Receipt.Receipt;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 成品入库收货明细保存前事件
    /// </summary>
    [DisplayName("成品入库收货明细保存前事件")]
    [Description("成品入库收货明细保存前生成批次编码、回写采购订单")]
    public class FinAsnDetailSubmitting : OnSubmitting<FinAsnDetail>
    {
        protected override void Invoke(FinAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // A lot equal to the property's own name counts as not yet generated.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                }

                if (e.Action == SubmitAction.Update)
                {
                    // The stored row supplies the previous LotAtt04 and the item used to look up
                    // the batch program.
                    AsnDetail oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    var controller = AppRuntime.Service.Resolve<ItemBatchProgramController>();
                    var itemBatchProgram = controller.GetItemBatchProgram(oldEntity.ItemId);
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot && entity.LotAtt04 != oldEntity.LotAtt04)
                    {
                        // 生产批次发生变更，生产批次为字体批次，生成批次号之间更改
                        if (entity.LotAtt04.IsNotEmpty())
                        {
                            // A non-empty LotAtt04 is used as the lot as it stands. An empty one
                            // falls back to a generated code.
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                        }
                    }
                }

                // 允许不选择批次,默认写LotDefault
                if (entity.Lot != "LotDefault")
                {
                    var listAsnDetailList = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, listAsnDetailList, entity);
                }
            }

            if (e.Action == SubmitAction.Delete)
            {
                // A null or non-positive id means there is no linked purchase order line, so
                // nothing is written back.
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    var service = AppRuntime.Service.Resolve<AsnService>();
                    service.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, new List<double> { entity.Id }, 1, null);
                }
            }
        }
    }
}
