/*
 * Marks a shipping order serial number record as broken when its quantity is zero or negative, and
 * reports the error against the Qty property.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运单序列号非负数验证 </summary>
    [DisplayName("发运单序列号非负数验证")]
    [Description("发运单序列号数量必须大于0")]
    public class ShippingOrderSnQtyRule : EntityRule<ShippingOrderSn>
    {
        #region 构造函数
        public ShippingOrderSnQtyRule()
        {
            // Binds the rule to Qty, the property the broken description is reported against.
            Property = ShippingOrderSn.QtyProperty;
        }
        #endregion

        #region 重载方法

        /// <summary> 验证 </summary>
        /// <param name="entity">验证对象</param>
        /// <param name="e">规则验证事件参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var shippingOrderSn = entity as ShippingOrderSn;
            // Zero is rejected along with negatives; only a quantity above 0 passes.
            if (shippingOrderSn.Qty <= 0)
                e.BrokenDescription = "数量必须大于0".L10N();
        }
        #endregion
    }
}
