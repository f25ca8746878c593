/*
 * Sets up storage and validation for SaleRetAsnDetail. The framework calls AddValidations to add a
 * duplicate check on top of the base rules, and ConfigMeta to map the entity to the ASN_DTL table.
 * ConfigMeta maps every property first, then widens two text columns and removes a set of computed
 * properties from storage.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt {
    internal class SaleRetAsnDetailConfig: EntityConfig<SaleRetAsnDetail> {
        protected override void AddValidations(IValidationDeclarer rules) {
            base.AddValidations(rules);
            // A row is rejected if another row has the same AsnId and LineNo pair, so line numbers
            // only need to be unique within one ASN. The AddOrModify scope means the check runs on
            // insert and update but not on delete.
            rules.AddRule(
                new NotDuplicateRule {
                    Properties = { SaleRetAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                    MessageBuilder = o => "已经存在相同的行号".L10N(),
                },
                new RuleMeta { Scope = EntityStatusScopes.AddOrModify });
        }
        protected override void ConfigMeta() {
            // MapAllProperties gives every property a column first. The per-property calls after
            // it then change this mapping one property at a time.
            Meta.MapTable("ASN_DTL").MapAllProperties();
            // Remark and FrozenReason come from BaseAsnDetail and are given 4000-length columns
            // here.
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);


            //单据虚属性都不映射
            Meta.Property(SaleRetAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchArr12Property).DontMapColumn();
            // Quantities, shelf life and display names are also left without columns, together
            // with the batch flags above, so none of these are read from or written to ASN_DTL.
            Meta.Property(SaleRetAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(SaleRetAsnDetail.IsBatchProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
