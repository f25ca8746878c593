/*
 * Validates the Qty property of an inventory move detail against its available quantity.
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
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;

    [DisplayName("移动数量验证规则")]
    [Description("移动数量大于可用数量，不能移动")]
    public class MoveQtyRule : PropertyRule<InventoryMoveDetail>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return InventoryMoveDetail.QtyProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var obj = entity as InventoryMoveDetail;
            // Only a strictly greater quantity fails: Qty 6 against AvailableQty 5 sets the
            // localized broken description, while 5 against 5 leaves it unset.
            if (obj.Qty > obj.AvailableQty)
            {
                e.BrokenDescription = "移动数量大于可用数量，不能移动".L10N();
            }
        }
    }
}
