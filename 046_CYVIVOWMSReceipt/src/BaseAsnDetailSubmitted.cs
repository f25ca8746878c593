using CYVIVO.Domain;
using CYVIVO.Inventory.Results;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Core.DataSourceProvider;
using CYVIVO.Core.Enums;
using CYVIVO.Warehouses;
namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN明细保存后事件")]
    [Description("ASN明细保存后回写采购订单")]
    public class BaseAsnDetailSubmitted : OnSubmitted<BaseAsnDetail>
    {

        /// <summary>
        /// Runs after an ASN line is submitted: writes purchase order state back for saves and
        /// inserts, then touches the parent ASN.
        /// </summary>
        protected override void Invoke(BaseAsnDetail entity, EntitySubmittedEventArgs e)
        {
            var asn = (BaseAsn)entity.FindParentEntity();
            if (e.Action == SubmitAction.Save || e.Action == SubmitAction.Insert)
            {
                //更新采购订单状态-关闭后被取消还原采购订单状态
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    // Stays null unless this line is cancelled; a cancelled line passes its own id
                    // so the purchase order detail state can be restored.
                    List<double> asnDetailCancelIds = null;
                    if (entity.AsnState == AsnState.Cancel)
                    {
                        asnDetailCancelIds = new List<double> { entity.Id };
                    }
                    AsnService service = AppRuntime.Service.Resolve<AsnService>();
                    service.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, asnDetailCancelIds, null, entity.Id);//采购订单明细状态
                }
            }
            // Runs for every action, delete included, so the ASN update time moves whenever any
            // line changes.
            var asnController = AppRuntime.Service.Resolve<AsnController>();
            // 更新时间
            asnController.UpdateAsnUpdateDate(asn.Id);
        }
    }
}
