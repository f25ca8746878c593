/*
 * Sets how CustAsnDetail rows are validated and stored. On add or update, no two detail lines may
 * share the same ASN id and line number. The entity is mapped onto the ASN_DTL table. The two long
 * text fields get widened columns. Flag, display and derived-quantity properties are left out of
 * the column mapping, so they live only on the entity in memory.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    class CustAsnDetailConfig: EntityConfig<CustAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Uniqueness is checked on the pair of AsnId and LineNo. Line "10" may appear on many
            // different ASNs, but a second line "10" on the same ASN fails on add or update with
            // the localized duplicate-line message.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties ={
                   CustAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty
                },
                MessageBuilder = o =>
                {
                    return "已经存在相同的行号".L10N();
                }
            }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }

        protected override void ConfigMeta()
        {
            // MapAllProperties first maps every registered property to a column; the calls below
            // then adjust single properties on top of that blanket mapping.
            Meta.MapTable("ASN_DTL").MapAllProperties();
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // From here on, each listed property gets no column in ASN_DTL, so a value set on it
            // is not saved with the row and is not loaded back from it.
            Meta.Property(CustAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(CustAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(CustAsnDetail.IsBatchProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
