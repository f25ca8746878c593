/*
 * Sets the storage and validation for outsourced-return ASN details. The detail type maps to table
 * ASN_DTL. Every property is mapped first, and then the display-only and calculated properties are
 * excluded from columns. A uniqueness rule stops one ASN from holding two details with the same
 * line number.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Applied by the framework for OutRetAsnDetail. It overrides AddValidations and ConfigMeta.
    /// </summary>
    class OutRetAsnDetailConfig : EntityConfig<OutRetAsnDetail>
    {
        /// <summary>
        /// Calls the base rules first, then adds its own uniqueness rule.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps any rules that EntityConfig declares. The rule below adds to them and does not
            // replace them.
            base.AddValidations(rules);
            //ASN明细行项目唯一性
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { OutRetAsnDetail.AsnIdProperty, OutRetAsnDetail.LineNoProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N(),
            }, new RuleMeta { Scope = EntityStatusScopes.AllLinkageDmlScopes });
        }

        protected override void ConfigMeta()
        {
            // Maps every property to a column. The DontMapColumn calls below only work as
            // exceptions to this blanket mapping, so they must stay after it.
            this.Meta.MapTable("ASN_DTL").MapAllProperties();

            // Widens free-text columns to 4000 characters.
            this.Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(OutRetAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // This and the following IsXxx flags stay in memory only. They are never read from or
            // written to ASN_DTL.
            this.Meta.Property(OutRetAsnDetail.IsProductDateProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsInvalidDateProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsProductBatchProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr05Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr06Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr07Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr08Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr09Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr10Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr11Property).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchArr12Property).DontMapColumn();
            //调整执行计划展开机制,缩短待执行计划的响应时间
            this.Meta.Property(OutRetAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            // The Ext quantity variants are not persisted. Only ExpectQty and ActualQty have
            // columns.
            this.Meta.Property(OutRetAsnDetail.ActualQtyExtProperty).DontMapColumn();
            //按保质期校验入库时间
            this.Meta.Property(OutRetAsnDetail.ShelfLifeProperty).DontMapColumn();
            //新增收货库位
            this.Meta.Property(OutRetAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            //干系人一键导出需求
            this.Meta.Property(OutRetAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            // Both package-rule names are held only on the entity, for export. They are not
            // stored.
            this.Meta.Property(OutRetAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            //页面性能优化
            this.Meta.Property(OutRetAsnDetail.NotRecQtyProperty).DontMapColumn();
            // The remaining derived quantities and flags are calculated values with no backing
            // column.
            this.Meta.Property(OutRetAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            this.Meta.Property(OutRetAsnDetail.IsBatchProperty).DontMapColumn();
            // Enabled after all property mapping, as in the other entity configs here.
            this.Meta.EnablePhantoms();
        }
    }
}
