using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN送货明细保存后事件")]
    [Description("ASN送货明细保存后回写采购订单")]
    public class AsnDeliveryDetailSubmitted : OnSubmitted<AsnDeliveryDetail>
    {
        protected override void Invoke(AsnDeliveryDetail entity, EntitySubmittedEventArgs e)
        {
            // After each saved line, the parent notice's last-update date is refreshed through its
            // id.
            AppRuntime.Service.Resolve<AsnController>().UpdateAsnUpdateDate(entity.AsnId);
        }
    }
}
