/*
 * Rejects a ShippingOrderSn whose serial number already appears on the same shipping order, and
 * names that serial number in the error message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运单序列号不能重复 </summary>
    [DisplayName("发运单序列号不能重复")]
    [Description("发运单序列号不能重复")]
    public class ShippingOrderSnDuplicateRule : NotDuplicateRule<ShippingOrderSn>
    {
        #region 构造函数
        public ShippingOrderSnDuplicateRule()
        {
            // The key is shipping order id plus SN, so one serial number may appear on different
            // orders.
            Properties.Add(ShippingOrderSn.ShippingOrderIdProperty);
            Properties.Add(ShippingOrderSn.SNProperty);

            // Scope All runs the check whatever the entity's status.
            Scope = EntityStatusScopes.All;
            MessageBuilder = e =>
            {
                var osn = e as ShippingOrderSn;
                return "发运订单序列号已经存在[{0}],不允许重复".L10nFormat(osn.SN);
            };
        }
        #endregion
    }
}
