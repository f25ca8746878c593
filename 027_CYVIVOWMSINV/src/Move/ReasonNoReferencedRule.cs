/*
 * Blocks deleting a transaction reason while an inventory move still refers to it through its
 * reason id.
 */
namespace CYVIVO.WMS.INV.Move
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.WMS.INV;
    using CYVIVO.WMS.INV.Move;
    using CYVIVO.Warehouses;
    using System.ComponentModel;
    using CYVIVO.Inventory;
    using CYVIVO.WorkFlow.Base;
    using CYVIVO.CSM;

    [DisplayName("事务原因删除验证规则")]
    [Description("库存移动引用事务原因，不能删除")]
    public class ReasonNoReferencedRule : NoReferencedRule<Reason>
    {
        public ReasonNoReferencedRule()
        {
            this.Properties.Add(InventoryMoveBase.ReasonIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                var item = o as Reason;
                // The message names the reason's code and gives the fixed label for inventory move
                // as the referrer.
                return "事务原因[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code,"库存移动");
            };
        }
    }
}
