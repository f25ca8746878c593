/*
 * A validation rule on SupplierShipBill that breaks when the bill's item is in the Obsoleted
 * state. It is attached to the item property and reports one fixed, localized message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using SupplierShipBillEntity = CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBill;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 供应商出货检验单
    /// <remarks>验证供应商出货单物料状态是否可用</remarks>
    /// </summary>
    [DisplayName("供应商出货检验单物料状态验证"), Description("供应商出货检验单物料状态必须为可用")]
    public class SupInspBillItemRule : PropertyRule<SupplierShipBillEntity>
    {
        public SupInspBillItemRule()
        {
            // Runs the rule only in the State scope, not on every property change.
            Scope = EntityStatusScopes.State;
            MessageBuilder = e => "物料状态必须为可用".L10N();
        }

        /// <summary>
        /// 当前属性
        /// </summary>
        protected override IManagedProperty Property
        {
            // Ties a broken result to the Item property declared on BillBase, so the message is
            // shown against the item field.
            get { return BillBase.ItemProperty; }
        }


        /// <summary>
        /// 供应商出货检验单物料状态验证
        /// </summary>
        /// <param name="entity">供应商出货检验单实体.</param>
        /// <param name="e">规则执行参数.</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as SupplierShipBillEntity;
            // Only Obsoleted breaks the rule; every other state passes. The rule reads bill.Item
            // without a null check, so the bill is expected to have an item.
            if (bill.Item.State== State.Obsoleted)
                e.BrokenDescription = MessageBuilder(bill);
        }
    }
}
