/*
 * A validation rule on SupplierShipBill that breaks when the shipped quantity is zero or negative.
 * It is attached to BillBase's Qty property and gives one localized message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using System.ComponentModel;
using SupplierShipBillEntity = CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBill;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 检验数量验证
    /// <remarks>验证出货数量是否大于0</remarks>
    /// </summary>
    [DisplayName("供应商出货数量验证"), Description("出货数量必须大于0")]
    public class SupplierShipBillQtyRule : PropertyRule<SupplierShipBillEntity>
    {
        /// <summary>
        /// No Scope is set, so the rule keeps the scope that PropertyRule uses by default.
        /// </summary>
        public SupplierShipBillQtyRule()
        {
            MessageBuilder = e => "出货数量必须大于0".L10N();
        }

        /// <summary>
        /// 当前属性
        /// </summary>
        protected override IManagedProperty Property
        {
            // Binds the rule to the quantity property declared on BillBase.
            get { return BillBase.QtyProperty; }
        }


        /// <summary>
        /// 出货数量验证
        /// </summary>
        /// <param name="entity">供应商出货检验单实体.</param>
        /// <param name="e">规则执行参数.</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as SupplierShipBillEntity;
            // Qty 0 or -3 breaks the rule, and Qty 1 passes.
            if (bill.Qty <= 0)
                e.BrokenDescription = MessageBuilder(bill);

        }
    }
}
