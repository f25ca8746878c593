/*
 * Rejects an OutWorkFeedSOAssign when another assignment on the same shipping order already holds
 * its assign id, and names that id in the error message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 委外工单发料分配信息的分配ID不能重复 </summary>
	[DisplayName("委外工单发料分配信息的分配ID不能重复")]
	[Description("委外工单发料分配信息的分配ID不能重复")]
    public class OutWorkFeedSOAssignNotDuplicateRule : NotDuplicateRule<OutWorkFeedSOAssign>
    {
        #region 构造函数
        public OutWorkFeedSOAssignNotDuplicateRule()
        {
            // The key is the pair of shipping order id and assign id, so the same assign id on two
            // different orders passes.
            Properties.Add(OutWorkFeedSOAssign.ShippingOrderIdProperty);
            Properties.Add(ShippingOrderAssign.AssignIdProperty);
            // Scope All runs the check for entities of every status.
            Scope = EntityStatusScopes.All;
            MessageBuilder = e =>
            {
                var ass =e as OutWorkFeedSOAssign;
                return "订单分配信息已存在分配ID[{0}],不允许重复".L10nFormat(ass.AssignId);
            };
        }
        #endregion
    }
}
