/*
 * Configures persistence and validation for FinAsnDetail. ConfigMeta maps the entity to the
 * ASN_DTL table, sets two text columns to 4000 characters, and then excludes a set of derived or
 * display properties from column mapping. AddValidations keeps the base rules and adds a
 * uniqueness check on ASN and line number, which applies only when the row is to be saved or
 * submitted.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    class FinAsnDetailConfig : EntityConfig<FinAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base call keeps any rules the base configuration declares, and the duplicate
            // check is added on top of them.
            base.AddValidations(rules);
            // Uniqueness is checked on the pair of properties. Two rows of one ASN may not share a
            // line number, but the same line number under different ASNs is allowed.
            rules.AddRule(
                    new NotDuplicateRule
                    {
                        Properties = { FinAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                        MessageBuilder = entity => "已经存在相同的行号".L10N()
                    },
                    new RuleMeta { Scope = EntityStatusScopes.TobeSaved | EntityStatusScopes.Submitted }
                );
        }

        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first, so the calls below only adjust or remove
            // individual columns from that mapping.
            Meta.MapTable("ASN_DTL").MapAllProperties();

            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);

            // These properties get no column in ASN_DTL, so their values are not stored with the
            // row.
            Meta.Property(FinAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(FinAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.IsBatchProperty).DontMapColumn();
            Meta.Property(FinAsnDetail.IsCreateSnProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
