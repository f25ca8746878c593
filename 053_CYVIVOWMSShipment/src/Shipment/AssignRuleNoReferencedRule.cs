/*
 * Blocks deletion of an AssignRule while any shipping order detail still refers to it through its
 * AssignRuleId, and reports the rule's code in the error message.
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
    /// <summary>分配规则删除验证规则</summary>
    [DisplayName( "分配规则删除验证规则" )]
    [Description( "发运单明细引用分配规则，不能删除" )]
    public class AssignRuleNoReferencedRule : NoReferencedRule<AssignRule>
    {
        /// <summary> 初始化 <see cref="AssignRuleNoReferencedRule"/> 类型的新实例。 </summary>
        public AssignRuleNoReferencedRule()
        {
            // The detail property scanned for references to the rule being deleted.
            Properties.Add( ShippingOrderDetailBase.AssignRuleIdProperty );

            MessageBuilder = ( o, e ) =>
            {
                // The builder receives the rule being deleted as o, so its Code names it in the
                // message.
                var assignRule = o as AssignRule;
                return "分配规则[{0}]已经被发运单明细引用，不能删除!".L10nFormat( assignRule.Code );
            };
        }
    }
}
