using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Maps advance shipping notice lines to the ASN_DTL table and keeps line numbers unique within
    /// one notice.
    /// </summary>
    internal class AsnDetailConfig : EntityConfig<AsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            // Only added or edited lines are checked, so the same line number may repeat across
            // different notices but not inside one.
            rules.AddRule(
                new NotDuplicateRule
                {
                    Properties = { AsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                    MessageBuilder = o => "已经存在相同的行号".L10N()
                }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Edit });
        }

        protected override void ConfigMeta()
        {
            // Every property is mapped first; the calls below then take the display and helper
            // properties back out of the table.
            Meta.MapTable("ASN_DTL").MapAllProperties();

            // Properties
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // These flags, names and quantities have no column, so they are never persisted and
            // must be filled by whatever loads the line.
            Meta.Property(AsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(AsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(AsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(AsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(AsnDetail.SourceItemExtPropNameProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsReturnSourceLotExtProperty).DontMapColumn();
            Meta.Property(AsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(AsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(AsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(AsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(AsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(AsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(AsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsBatchProperty).DontMapColumn();
            Meta.Property(AsnDetail.IsCreateSnProperty).DontMapColumn();

            // Index
            Meta.MapColumn(BaseAsnDetail.OrderNoProperty).HasIndex();

            // Phantom support is switched on for this table.
            Meta.EnablePhantoms();
        }
    }
}
