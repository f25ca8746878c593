/*
 * Holds four validation rules for purchase receipt data, each reporting a failure by setting
 * BrokenDescription. One requires a supplier on ASNs whose OrderType is 采购入库. Two compare fields
 * of a detail: expected against actual quantity, and LotAtt01 against LotAtt02 as dates. The
 * fourth is a property rule bound to ExpectQty that requires a positive value. The three entity
 * rules are scoped to new or modified entities.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("供应商必填")]
    [Description("供应商必填")]
    public class PurAsnSupplierNotNullRule : EntityRule<PurAsn>
    {
        public PurAsnSupplierNotNullRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Modified | MetaModel.EntityStatusScopes.New;
        }

        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var purAsn = entity as PurAsn;
            // Both a null SupplierId and 0 count as missing; other order types skip the check.
            if (purAsn.OrderType == OrderType.采购入库 && (purAsn.SupplierId == null || purAsn.SupplierId == 0))
                e.BrokenDescription = "供应商不能为空！".L10N();
        }
    }

    /// <summary>
    /// ASN明细预期数据必须 >= 实收数量
    /// </summary>
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class PurAsnDetailAmountCompareRule : EntityRule<PurAsnDetail>
    {
        public PurAsnDetailAmountCompareRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Modified | MetaModel.EntityStatusScopes.New;
        }

        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var purAsnDetail = entity as PurAsnDetail;
            // Example: ExpectQty 10 with ActualQty 12 breaks the rule and reports the line number,
            // while equal quantities pass.
            if (purAsnDetail.ExpectQty < purAsnDetail.ActualQty)
                e.BrokenDescription = "ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(purAsnDetail.LineNo);
        }
    }


    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class PurAsnDetailLotDateCompareRule : EntityRule<PurAsnDetail>
    {
        public PurAsnDetailLotDateCompareRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Modified | MetaModel.EntityStatusScopes.New;
        }

        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var purAsnDetail = entity as PurAsnDetail;
            // Runs only when both dates are set; a production date equal to the expiry date
            // passes.
            if (purAsnDetail.LotAtt01 != null
                && purAsnDetail.LotAtt02 != null
                && purAsnDetail.LotAtt01 > purAsnDetail.LotAtt02)
                e.BrokenDescription = "ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(purAsnDetail.LineNo);
        }
    }

    /// <summary>
    /// 预期数量带入的验证规则
    /// </summary>
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class PurAsnDetailExpectQtyRule : PropertyRule<PurAsnDetail>
    {
        /// <summary>
        /// Binding to ExpectQtyProperty attaches this rule to that single property instead of to
        /// the whole entity.
        /// </summary>
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return PurAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var purAsnDetail = entity as PurAsnDetail;
            // An entity that is not a PurAsnDetail yields a null cast and is left unchecked.
            if (purAsnDetail != null)
            {
                // Zero and negative quantities both fail, for example ExpectQty 0.
                if (purAsnDetail.ExpectQty <= 0)
                {
                    e.BrokenDescription = "预期数量必须大于0".L10N();
                    return;
                }
            }
        }
    }
}
