/*
 * Configures persistence and validation for the semi-finished receipt detail. It maps the entity
 * onto the ASN_DTL table and widens two text columns. It excludes flag, display-name and
 * derived-quantity properties from mapping, and forbids a repeated line number within one ASN. The
 * framework calls AddValidations and ConfigMeta.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库收货明细配置
    /// </summary>
    internal class PartAsnDetailConfig : EntityConfig<PartAsnDetail>
    {
        /// <summary>
        /// The base validations are declared first. The uniqueness rule then keys on the pair of
        /// ASN id and line number, so the same line number may appear on different ASNs but not
        /// twice on one. It applies to active and inactive entities.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            //行号不重复
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { PartAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Active | EntityStatusScopes.Inactive });
        }

        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first, and the calls below then override that
            // mapping for single properties.
            Meta.MapTable("ASN_DTL").MapAllProperties();
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // From here on, each listed property gets no column, so its value is not stored in
            // ASN_DTL.
            Meta.Property(PartAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.IsProductBatchProperty).DontMapColumn();

            Meta.Property(PartAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchArr12Property).DontMapColumn();

            Meta.Property(PartAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(PartAsnDetail.IsBatchProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
