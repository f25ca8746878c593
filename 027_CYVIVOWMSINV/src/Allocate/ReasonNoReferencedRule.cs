/*
 * Deletion-reference rule for Reason records, pointed at InventoryAllocate.ReasonId; its error
 * message carries the reason's code and the localized allocation label.
 */
using System.ComponentModel;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 事务原因被引用验证规则
    /// </summary>
    [DisplayName("事务原因删除验证规则")]
    [Description("库存移动引用事务原因，不能删除")]
    public class ReasonNoReferencedRule : NoReferencedRule<Reason>
    {
        public ReasonNoReferencedRule()
        {
            Properties.Add(InventoryAllocate.ReasonIdProperty);
            MessageBuilder = (o, e) => { var entity = o as Reason; return "事务原因[{0}]已经被[{1}]引用，不能删除".L10nFormat(entity.Code, "库存调拨".L10n()); };
        }
    }
}
