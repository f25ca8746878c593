/*
 * Runs before a return-material receipt detail is saved. On insert or update, a lot equal to the
 * placeholder property name is replaced with a generated code. On update, the lot is also
 * re-derived when the item's batch program has IsProductLot set and LotAtt04 changed. The lot is
 * then checked by AsnService against the ASN's lines unless it is "LotDefault". On delete,
 * AsnService updates the state of the linked purchase order detail.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 生产退料收货明细保存前事件
    /// </summary>
    [DisplayName("生产退料收货明细保存前事件")]
    [Description("生产退料收货明细保存前生成批次编码、回写采购订单")]
    public class RetAsnDetailSubmitting : OnSubmitting<RetAsnDetail>
    {
        protected override void Invoke(RetAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // 如果批次等于批次属性名，则由系统自动生成唯一批次
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    // A missing supplier yields an empty supplier code rather than a null one when
                    // the batch code is generated.
                    var SupplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = this.Service<AsnService>().GetBatchProgramCode(entity, SupplierCode, entity.AsnId, null);
                }
                if (e.Action == SubmitAction.Update)
                {
                    // Reads the stored row by the same Id as an AsnDetail, so the new LotAtt04 can
                    // be compared with the saved value.
                    AsnDetail oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    //获取商品批次维度
                    ItemBatchProgram itemBatchProgram = this.Service<ItemBatchProgramController>().GetItemBatchProgram(oldEntity.ItemId);
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot && entity.LotAtt04 != oldEntity.LotAtt04)
                    {
                        if (entity.LotAtt04.IsNotEmpty())
                        {
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            var SupplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = this.Service<AsnService>().GetBatchProgramCode(entity, SupplierCode, entity.AsnId, null);
                        }
                    }
                }
                // 如果批次为LotDefault，不进行校验
                if (entity.Lot != "LotDefault")
                {
                    // This runs after any lot generation above, so the check sees the final lot;
                    // every detail line of the parent ASN is passed along with this entity.
                    List<BaseAsnDetail> AsnDetailList = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    this.Service<AsnService>().CheckLotItem(entity.AsnId, AsnDetailList, entity);
                }
            }
            if (e.Action == SubmitAction.Delete)
            {
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    this.Service<AsnService>().UpdatePurchaseOrderState(new List<double> { (double)entity.PurchaseOrderDetailId }, new List<double> { entity.Id }, 1);
                }
            }
        }
       

    }


}
