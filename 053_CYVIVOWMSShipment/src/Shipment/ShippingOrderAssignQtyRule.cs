/*
 * Marks a shipping order assignment as broken when its assigned quantity is zero or negative, and
 * reports the error against the AssignQty property registered on BaseAssign.
 */
using System.ComponentModel;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运单分配信息非负数验证 </summary>
    [ DisplayName( "发运单分配信息非负数验证" )]
    [ Description( "发运单分配信息分配数必须大于0" ) ]
    public class ShippingOrderAssignQtyRule : EntityRule<ShippingOrderAssignBase>
    {
        #region 构造函数
        public ShippingOrderAssignQtyRule()
        {
            // The property comes from BaseAssign, while the entity is read as
            // ShippingOrderAssignBase.
            Property = BaseAssign.AssignQtyProperty;
        }
        #endregion

        #region 重载方法
        
        /// <summary> 验证 </summary>
        /// <param name="entity">验证对象</param>
        /// <param name="e">规则验证事件参数</param>
        protected override void Validate( IEntity entity, RuleArgs e )
        {
            var shippingOrderAssign = entity as ShippingOrderAssignBase;
            // Zero breaks the rule along with negatives; only a positive AssignQty passes.
            if( shippingOrderAssign.AssignQty <= 0 )
                e.BrokenDescription = "分配数必须大于0".L10N();
        }
        #endregion
    }
}
