/*
 * Reacts to a saved ASN detail: AsnDetail entities get extra handling first, inserted or updated
 * details linked to a purchase order line then have that order's state recalculated, and the
 * parent ASN's update date is refreshed for every action.
 */
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    // ASN明细保存后回写采购订单
    [DisplayName("ASN明细保存后事件")]
    [Description("ASN明细保存后回写采购订单")]
    public partial class AsnDetailSubmitted : OnSubmitted<BaseAsnDetail>
    {
        protected override void Invoke(BaseAsnDetail entity, EntitySubmittedEventArgs e)
        {
            // ASN明细新增后绑定注册证（AsnDetailSubmitted.cs）
            if (entity is AsnDetail asnDetail)
                InvokeAsnDetail(asnDetail, e);

            // Deletes, and details without a positive purchase order detail id, skip the purchase
            // order write-back.
            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update) && entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
            {
                //ASN撤销逻辑删除 更新采购工单状态使用
                System.Collections.Generic.List<double> cancelDetailIds = null;

                // Only a cancelled detail passes its own id as the cancel list; any other state
                // sends null.
                if (entity.AsnState == AsnState.Cancel)
                {
                    cancelDetailIds = new System.Collections.Generic.List<double>
                    {
                        entity.Id
                    };
                }

                AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(new System.Collections.Generic.List<double> { entity.PurchaseOrderDetailId.Value }, cancelDetailIds, asnDtlId: entity.Id);
            }

            var asn = (BaseAsn)entity.FindParentEntity();

            AppRuntime.Service.Resolve<AsnController>().UpdateAsnUpdateDate(asn.Id);
        }
    }
}
