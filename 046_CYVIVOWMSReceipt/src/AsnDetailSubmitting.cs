/*
 * Runs before an ASN detail is saved. On insert or update it generates the lot when Lot still
 * holds the lot property's name. On updates where LotAtt04 changed, it re-derives the lot for
 * items whose batch program is a product lot. It then checks the lot against the ASN's details and
 * sets the purchase quantity. On delete it updates the linked purchase order detail's state.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN明细保存前事件")]
    [Description("ASN明细保存前生成批次编码、回写采购订单")]
    public class AsnDetailSubmitting : OnSubmitting<AsnDetail>
    {
        protected override void Invoke(AsnDetail entity, EntitySubmittingEventArgs e)
        {
            #region 更新时处理批次

            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // A Lot equal to the property's own name is replaced by a code from the batch code
                // rule. When the ASN has no supplier, an empty supplier code is passed.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    var supplier = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    //调用批次编码规则获取批次
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplier, entity.AsnId);
                }
                if (e.Action == SubmitAction.Update)
                {
                    //手动修改批次属性时，改批次
                    var oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(oldEntity.ItemId);
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot)
                    {
                        if (entity.LotAtt04 != oldEntity.LotAtt04)
                        {
                            // A non-empty new LotAtt04 becomes the lot directly; clearing it falls
                            // back to a generated code.
                            if(entity.LotAtt04.IsNotEmpty())
                                entity.Lot = entity.LotAtt04;
                            else
                            {
                                var supplier = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                                entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplier, entity.AsnId);
                            }
                        }
                    }
                }

                //只能有一个批次
                if (entity.Lot != "LotDefault" && entity.Asn.OutBusinessType.GetValueOrDefault() != OutBusinessType.Move)
                {
                    // CheckLotItem receives every detail of the parent ASN together with the
                    // entity being saved.
                    var details = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();

                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, details, entity);
                }

                if ((entity.ActualQty ?? 0) > 0 && entity.Asn.OrderType == Core.Enums.OrderType.Purchase)
                {
                    // For example, ActualQty 5 with ConvertFigre 12 gives a PurchaseActualQty of
                    // 60. A zero or missing ActualQty leaves it unchanged.
                    entity.PurchaseActualQty = entity.ActualQty * entity.ConvertFigre;
                }
            }

            #endregion

            if (e.Action == SubmitAction.Delete)
            {
                //采购订单回写
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    //更新采购订单状态
                    AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(new System.Collections.Generic.List<double> { entity.PurchaseOrderDetailId.Value },
                                                                      new System.Collections.Generic.List<double> { entity.Id },
                                                                      type: 1);
                }
            }

        }
    }
}
