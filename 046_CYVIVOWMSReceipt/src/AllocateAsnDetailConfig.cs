/*
 * Sets up how AllocateAsnDetail is checked and stored. Validation adds one extra rule on top of
 * the inherited ones, which rejects a line number already used in the same ASN when a detail is
 * added or updated. The mapping writes every property to the ASN_DTL table and then widens two
 * text columns. It also takes a long list of flags, quantities and display names out of the table,
 * so those values are never saved or loaded. Phantom support is switched on after all the property
 * settings.
 */
using CYVIVO;
using CYVIVO.WMS.Receipt;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class AllocateAsnDetailConfig : EntityConfig<AllocateAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are kept before the new rule is added. The duplicate check uses AsnId
            // and LineNo together, so line "10" may appear on two different ASNs but only once
            // within one ASN. The rule runs only for Add and Update, so deleting a detail never
            // triggers it.
            base.AddValidations(rules);
            //同一ASN内的行号不能重复
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { AllocateAsnDetail.AsnIdProperty, Common.BaseBillDetail.LineNoProperty },
                MessageBuilder = o => { return "已经存在相同的行号".L10N(); }
            }, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }

        protected override void ConfigMeta()
        {
            // Every property gets a column first. The DontMapColumn calls below then remove single
            // properties from that full mapping.
            this.Meta.MapTable("ASN_DTL").MapAllProperties();
            // Remark and FrozenReason are declared on BaseAsnDetail, but their 4000-character
            // length is set here, only for this table mapping.
            this.Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);//备注
            this.Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);//冻结原因
            // From here through IsBatch, the properties have no column in ASN_DTL, so whatever
            // they hold on an entity is lost when it is saved and reloaded.
            this.Meta.Property(AllocateAsnDetail.IsProductDateProperty).DontMapColumn();//是否生产日期
            this.Meta.Property(AllocateAsnDetail.IsInvalidDateProperty).DontMapColumn();//是否失效日期
            this.Meta.Property(AllocateAsnDetail.IsProductBatchProperty).DontMapColumn();//是否生产批号
            this.Meta.Property(AllocateAsnDetail.IsBatchArr05Property).DontMapColumn();//批次属性5是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr06Property).DontMapColumn();//批次属性6是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr07Property).DontMapColumn();//批次属性7是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr08Property).DontMapColumn();//批次属性8是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr09Property).DontMapColumn();//批次属性9是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr10Property).DontMapColumn();//批次属性10是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr11Property).DontMapColumn();//批次属性11是否录入
            this.Meta.Property(AllocateAsnDetail.IsBatchArr12Property).DontMapColumn();//批次属性12是否录入
            this.Meta.Property(AllocateAsnDetail.ExpectQtyExtProperty).DontMapColumn();//预收数量
            this.Meta.Property(AllocateAsnDetail.ActualQtyExtProperty).DontMapColumn();//实收数量
            this.Meta.Property(AllocateAsnDetail.ShelfLifeProperty).DontMapColumn();//允收保质期
            this.Meta.Property(AllocateAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();//收货暂存仓位名称
            this.Meta.Property(AllocateAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();//包装规则名称
            this.Meta.Property(AllocateAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();//包装规则明细名称
            // The quantity and name values excluded here, such as the not-received and unbuilt
            // quantities, are held only in memory on the entity and are not stored in the table.
            this.Meta.Property(AllocateAsnDetail.NotRecQtyProperty).DontMapColumn();//未收货数量（单位） 
            this.Meta.Property(AllocateAsnDetail.UnbuiltQtyProperty).DontMapColumn();//未建数量
            this.Meta.Property(AllocateAsnDetail.HasIsUpExpectProperty).DontMapColumn();//是否预期上架
            this.Meta.Property(AllocateAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();//物料编码
            this.Meta.Property(AllocateAsnDetail.IsBatchProperty).DontMapColumn();//是否批次
            this.Meta.EnablePhantoms();  //启用Phantom属性
        }
    }
}
