/*
 * Configures how AsnDetail entities are validated and stored. AddValidations adds a uniqueness
 * rule on ASN and line number on top of the base rules. ConfigMeta maps the entity to the ASN_DTL
 * table, gives two text columns a length of 4000, leaves a set of properties without columns and
 * indexes OrderNo.
 */
using Equ = CYVIVO.Equipments;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Instances;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.WMS.Receipt.FinReceipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core.Enums;
namespace CYVIVO.WMS.Receipt
{
    internal class AsnDetailConfig : EntityConfig<AsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are kept, and the new rule is added alongside them rather than
            // replacing them.
            base.AddValidations(rules);
            // Two details of the same ASN may not share a LineNo. For example, two lines numbered
            // "10" under one AsnId fail, while "10" under two different ASNs passes. The rule runs
            // under the ForCUD status scope.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { AsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N()
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.ForCUD
            });
        }

        protected override void ConfigMeta()
        {
            //映射表
            this.Meta.MapTable("ASN_DTL").MapAllProperties();
            this.Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            // These properties stay on the entity but get no column in ASN_DTL, so their values
            // are neither loaded from nor saved to the table. Each override comes after
            // MapAllProperties and narrows what it mapped.
            this.Meta.Property(AsnDetail.IsProductDateProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsInvalidDateProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsProductBatchProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr05Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr06Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr07Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr08Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr09Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr10Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr11Property).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchArr12Property).DontMapColumn();
            this.Meta.Property(AsnDetail.ExpectQtyExtProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.ActualQtyExtProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.ShelfLifeProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.SourceItemExtPropNameProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsReturnSourceLotExtProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.NotRecQtyProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.UnbuiltQtyProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.HasIsUpExpectProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsBatchProperty).DontMapColumn();
            this.Meta.Property(AsnDetail.IsCreateSnProperty).DontMapColumn();
            // OrderNo is mapped explicitly and given a normal index, so lookups of details by
            // order number can use it.
            this.Meta.Property(BaseAsnDetail.OrderNoProperty).MapColumn().HasIndex(IndexTypeMeta.NormalIndex);
            this.Meta.EnablePhantoms();
        }
    }
}
