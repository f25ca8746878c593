/*
 * Two validation rules check frozen bills before they are saved. FrozenRequire is bound to the
 * Detail property and marks a bill broken when it has no detail lines. FrozenDuplicateRules is a
 * NotDuplicateRule on detail lines that compares the properties listed in its constructor and
 * reports "明细重复" when lines repeat.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.Items;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;


using CYVIVO.WMS.INV.Frozen;

namespace CYVIVO.WMS.INV.Frozen
{
    [DisplayName("明细非空验证规则")]
    [Description("明细非空验证规则")]
    public class FrozenRequire : PropertyRule<InventoryFrozen>
    {
        protected override IManagedProperty Property
        {
            get { return InventoryFrozen.DetailProperty; }
        }
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            InventoryFrozen order = entity as InventoryFrozen;
            // The bill is broken only when the count is exactly zero, and the localized "明细不能为空"
            // message is what the user sees; any detail line clears this rule.
            if (order.Detail.Count == 0)
            {
                e.BrokenDescription = "明细不能为空".L10N();
                return;
            }
        }
    }

    [DisplayName("明细非重验证规则")]
    [Description("明细非重验证规则")]
    public class FrozenDuplicateRules : NotDuplicateRule<InventoryFrozenDetail>
    {
        /// <summary>
        /// Registers the nine detail properties that NotDuplicateRule compares; the bill id is one
        /// of them, so lines on different bills are compared under different keys.
        /// </summary>
        public FrozenDuplicateRules()
            : base()
        {
            Properties.Add(InventoryFrozenDetail.InventoryFrozenIdProperty);
            Properties.Add(InventoryFrozenDetail.ItemIdProperty);
            Properties.Add(InventoryFrozenDetail.LotCodeProperty);
            Properties.Add(InventoryFrozenDetail.StorageLocationIdProperty);
            Properties.Add(InventoryFrozenDetail.LpnProperty);
            Properties.Add(InventoryFrozenDetail.StorerCodeProperty);
            Properties.Add(InventoryFrozenDetail.ProjectNoProperty);
            Properties.Add(InventoryFrozenDetail.OnhandStateProperty);
            Properties.Add(InventoryFrozenDetail.ItemExtPropProperty);
            MessageBuilder = (e => "明细重复".L10N());
        }
    }
}
