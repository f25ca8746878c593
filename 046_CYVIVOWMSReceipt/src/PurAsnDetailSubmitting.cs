/*
 * Runs before and after a PurAsnDetail is saved. On insert or update it first resolves the lot: it
 * fills in a placeholder lot, and on update it re-derives the lot when a product-lot item's
 * LotAtt04 changed. It then checks lot attributes against the other details of the same ASN and
 * derives the purchase-unit quantity. These steps run in that order, so the check sees the final
 * lot. After the save, a detail linked to a purchase order line triggers an update of that order's
 * state.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("采购入库收货明细保存前事件")]
    [Description("采购入库收货明细保存前生成批次编码、回写采购订单")]
    public class PurAsnDetailSubmitting : OnSubmitting<PurAsnDetail>
    {
        protected override void Invoke(PurAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)//新增或修改
            {
                // A lot equal to the LotProperty name is used as an unfilled marker; a missing
                // supplier passes an empty code to the generator.
                if(entity.Lot== BaseAsnDetail.LotProperty.Name)
                {
                    //码盘添加新明细，走这里
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot= entity.Service<AsnService>().GetBatchProgramCode( entity, supplierCode, entity.AsnId, null);
                }
                if (e.Action == SubmitAction.Update)//修改
                {
                    // Loads the stored row so the old LotAtt04 can be compared with the incoming
                    // one; only product-lot items with a changed LotAtt04 get a new lot.
                    var org= RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchInfo=entity.Service<ItemBatchProgramController>().GetItemBatchProgram(org.ItemId);
                    if (itemBatchInfo != null&& itemBatchInfo.IsProductLot &&entity.LotAtt04!=org.LotAtt04)
                    {
                        //如果收货明细中包含了用到生产批次的物料，   收货修改LotAtt04(供应商批次), lot生产批次   生成新的批次生产编码，  
                        if (StringExtension.IsNotEmpty(entity.LotAtt04))
                        {
                            // A non-empty supplier batch becomes the lot directly, and an emptied
                            // one falls back to generated code.
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            //清空LotAtt04(供应商批次)值     按照 生成批次生成原则  将其赋值到生产批次中
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = entity.Service<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                        }
                    }
                }
                // Details whose lot is the literal "LotDefault" skip the cross-detail attribute
                // check.
                if (entity.Lot!="LotDefault")
                {
                    //验证明细物料属性是否不全一致
                    var allAsnDetailList = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList(); //当前收货单所有收货明细
                    entity.Service<AsnService>().CheckLotItem(entity.AsnId, allAsnDetailList, entity); // 物料属性必须相同
                }

                //计算采购单位数量
                if (entity.ActualQty > 0)
                {
                    // Example: ActualQty 5 with ConvertFigre 12 gives PurchaseActualQty 60; when
                    // ActualQty is zero or negative the stored value is left unchanged.
                    entity.PurchaseActualQty = entity.ActualQty * entity.ConvertFigre;
                }
            }
            if (e.Action == SubmitAction.Saved)
            {
                // PurchaseOrderDetailId is nullable, and a null value fails the > 0 test, so
                // unlinked details skip the order update.
                if (entity.PurchaseOrderDetailId > 0)
                {
                    entity.Service<AsnService>().UpdatePurchaseOrderState(new List<double>() { entity.PurchaseOrderDetailId.Value },new List<double>() { entity.Id }, 1, null);
                }
            }
        }
    }
}
