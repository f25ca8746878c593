/*
 * Sets how PurAsnDetail rows are stored and checked. The validation step keeps the base rules and
 * adds a rule that rejects two details of one ASN sharing a line number. The metadata step maps
 * the entity to table ASN_DTL and widens two text columns. It keeps a list of display and helper
 * properties out of the table, then enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class PurAsnDetailConfig : EntityConfig<PurAsnDetail>
    {
        /// <summary>
        /// Runs the inherited validations first and then adds a rule of its own, so base checks are
        /// never replaced.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // The uniqueness key is the pair (AsnId, LineNo): two details of ASN 5 with line "10"
            // break the rule, while line "10" on ASN 5 and on ASN 6 passes; the scope limits the
            // check to new or modified entities.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = {
                    PurAsnDetail.AsnIdProperty,
                    PurAsnDetail.LineNoProperty,
                },
                MessageBuilder = (o) => "已经存在相同的行号".L10N()
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.New | EntityStatusScopes.Modified,
            });
        }
        protected override void ConfigMeta()
        {
            // Maps every property to ASN_DTL first; the calls below then adjust or remove single
            // columns from that default.
            Meta.MapTable("ASN_DTL").MapAllProperties();

            // Remark and FrozenReason are declared on BaseAsnDetail, so their 4000 length is set
            // here for this table only.
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);

            // Each property marked DontMapColumn gets no column in ASN_DTL, so its value is
            // neither loaded nor saved by this mapping.
            Meta.Property(PurAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchArr12Property).DontMapColumn();

            Meta.Property(PurAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.SourceItemExtPropNameProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.IsReturnSourceLotExtProperty).DontMapColumn();
            Meta.Property(PurAsnDetail.IsBatchProperty).DontMapColumn();

            // Called after all column settings so phantom support applies to the finished mapping.
            Meta.EnablePhantoms();
        }
    }
}
