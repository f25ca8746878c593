/*
 * After an ASN delivery detail is saved, this resolves the ASN controller and refreshes the parent
 * ASN's modification time using the detail's AsnId.
 */
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN送货明细保存后事件")]
    [Description("ASN送货明细保存后回写采购订单")]
    public class AsnDeliveryDetailSubmitted : OnSubmitted<AsnDeliveryDetail>
    {
        protected override void Invoke(AsnDeliveryDetail entity, EntitySubmittedEventArgs e)
        {
            var controller = AppRuntime.Service.Resolve<AsnController>();
            //根据Asn主记录的ID更新主记录的修改时间
            controller.UpdateAsnUpdateDate(entity.AsnId);
        }
    }
}
