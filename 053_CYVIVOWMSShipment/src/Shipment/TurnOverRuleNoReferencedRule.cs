/*
 * Blocks deletion of a TurnOverRule while any shipping order detail refers to it through
 * TurnOverRuleId, and puts the rule's code in the error message.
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
    /// <summary>周转规则删除验证规则</summary>
    [DisplayName( "周转规则删除验证规则" )]
    [Description( "发运单明细引用周转规则，不能删除" )]
	public class TurnOverRuleNoReferencedRule : NoReferencedRule<TurnOverRule>
    {
        /// <summary> 初始化 <see cref="TurnOverRuleNoReferencedRule"/> 类型的新实例。 </summary>
        public TurnOverRuleNoReferencedRule()
        {
            // The detail property scanned for references to the turnover rule being deleted.
            Properties.Add( ShippingOrderDetailBase.TurnOverRuleIdProperty );

            MessageBuilder = ( o, e ) =>
            {
                // The builder receives the rule being deleted as o, so its Code names it in the
                // message.
                var turnOverRule = o as TurnOverRule;
                return "周转规则[{0}]已经被发运单明细引用，不能删除!".L10nFormat( turnOverRule.Code );
            };
        }
    }
}
