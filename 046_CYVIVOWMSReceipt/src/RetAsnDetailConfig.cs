/*
 * Configures persistence and validation for return ASN detail lines. All properties map to the
 * ASN_DTL table, and two text columns get 4000-character lengths. A set of derived or display-only
 * properties is excluded from the columns. Line numbers must be unique within one ASN.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;
namespace CYVIVO.WMS.Receipt
{
    internal class RetAsnDetailConfig : EntityConfig<RetAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Runs the inherited validations first, so the rules declared for the base entity
            // still apply alongside the duplicate check added here.
            base.AddValidations(rules);
            // A duplicate is another detail with the same AsnId and LineNo, so line "10" may
            // repeat across different ASNs but not within one; the scope matches the other detail
            // rules.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = {
                    RetAsnDetail.AsnIdProperty,
                    BaseBillDetail.LineNoProperty
                },
                MessageBuilder = o => "已经存在相同的行号".L10N()
            }, new RuleMeta() { Scope = EntityStatusScopes.Local | EntityStatusScopes.Existed });
        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DTL").MapAllProperties();
            //备注
            Meta.Property(RetAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            //收货时冻结原因
            Meta.Property(RetAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // From here on each listed property is kept off the ASN_DTL columns, so its value is
            // not written to or read from that table.
            Meta.Property(RetAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(RetAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(RetAsnDetail.IsBatchProperty).DontMapColumn();
            this.EnablePhantoms();
        }
    }
}
