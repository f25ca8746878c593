/*
 * Validation rule that rejects an AsnDeliveryDetail when another detail already pairs the same
 * AsnId with the same PurchaseOrderDetailId. The error message reports the AsnId.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.Receipt
{
    public class NotDuplicateAsnDelivery : NotDuplicateRule<AsnDeliveryDetail>
    {
        public NotDuplicateAsnDelivery()
        {
            this.Properties.Add(AsnDeliveryDetail.AsnIdProperty);
            // PurchaseOrderDetailId is registered on BaseAsnDeliveryDetail, so the pair is checked
            // through the base property.
            this.Properties.Add(BaseAsnDeliveryDetail.PurchaseOrderDetailIdProperty);

            // Casts the entity back to AsnDeliveryDetail to read the AsnId for the formatted
            // message.
            this.MessageBuilder = (e) =>
            {
                var entity = e as AsnDeliveryDetail;
                return "当前ASN已经有送货明细绑定了该采购订单明细数据[AsnId={0}]".L10nFormat(entity.AsnId);
            };
        }
    }
}
