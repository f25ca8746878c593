/*
 * Runs before a CustAsnDetail is saved. On insert or update, it assigns or refreshes the line's
 * batch code (Lot) through AsnService. On update it re-reads the stored row to see whether
 * LotAtt04 changed. It then has AsnService check the lot against all detail lines of the parent
 * ASN. On delete, a line linked to a purchase order detail sends that detail id and its own id to
 * AsnService to update the purchase order state.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace CYVIVO.WMS.Receipt
{
    [Description("客供入库收货明细保存前生成批次编码、回写采购订单")]
    [DisplayName("客供入库收货明细保存前事件")]
    public class CustAsnDetailSubmitting : OnSubmitting<CustAsnDetail>
    {
        protected override void Invoke(CustAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert)
            {
                // A Lot equal to the Lot property's own name marks a line with no batch code yet.
                // A code is then generated from the line, the supplier code (empty when the ASN
                // has no supplier) and the ASN id.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                }
                #region 产品批次

                if (e.Action == SubmitAction.Update)
                {
                    // Old values come from the stored row with the same id, so the LotAtt04
                    // comparison below is between the database value and the pending edit.
                    var oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(oldEntity.ItemId);
                    ////判断是否开启产品批次
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot)
                    {
                        if (entity.LotAtt04 != oldEntity.LotAtt04)
                        {
                            // With product batches on, a non-empty new LotAtt04 becomes the Lot
                            // directly; clearing it falls back to a generated code.
                            if (entity.LotAtt04.IsNotEmpty())
                            {
                                entity.Lot = entity.LotAtt04;
                            }
                            else
                            {
                                var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                                entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                            }
                        }
                    }
                }

                #endregion

                if (entity.Lot != "LotDefault")
                {
                    var needAddRows = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, needAddRows, entity);
                }
            }
            if (e.Action == SubmitAction.Delete)
            {
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    var purchaseOrderDetailIds = new List<double>();
                    purchaseOrderDetailIds.Add(entity.PurchaseOrderDetailId.Value);
                    var asnIds = new List<double>();
                    asnIds.Add(entity.Id);
                    AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(purchaseOrderDetailIds, asnIds, 1);//删除回写采购
                }
            }
        }
    }
}
