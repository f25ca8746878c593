/*
 * Marks a shipping order assignment as broken when its picking quantity is zero or negative, and
 * reports the error against the PickingQty property.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运单分配信息非负数验证 </summary>
    [ DisplayName( "发运单分配信息非负数验证" )]
    [ Description( "发运单分配信息拣货数必须大于0" ) ]
    public class ShippingOrderAssignPickingQtyRule : EntityRule<ShippingOrderAssignBase>
    {
        #region 构造函数
        public ShippingOrderAssignPickingQtyRule()
        {
            // Ties the rule to PickingQty, the property the broken description is reported
            // against.
            Property = ShippingOrderAssignBase.PickingQtyProperty;
        }
        #endregion

        #region 重载方法
        
        /// <summary> 验证 </summary>
        /// <param name="entity">验证对象</param>
        /// <param name="e">规则验证事件参数</param>
        protected override void Validate( IEntity entity, RuleArgs e )
        {
            var shippingOrderAssign = entity as ShippingOrderAssignBase;
            // Zero fails as well as negatives; only a value above 0 passes.
            if( shippingOrderAssign.PickingQty <= 0 )
                e.BrokenDescription = "拣货数必须大于0".L10N();
        }
        #endregion
    }
}
