/*
 * Delete-scope entity rules that stop an Item, a Supplier or an InspectionMode from being deleted
 * while a ResidentBill still refers to it. Each rule sets its Scope to Delete and enables
 * ConnectToDataSource in its constructor. Validate asks ResidentBillController whether any bill
 * refers to the entity's Id, and writes a localized message if one does.
 */
using System.ComponentModel;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Utils;

namespace CYVIVO.IQC.ResidentBills
{
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferenceResidentBillRule : EntityRule<Item>
    {
        public ItemNoReferenceResidentBillRule()
        {
            // The rule only runs when an Item is being deleted, not when one is saved.
            this.Scope = EntityStatusScopes.Delete;
            // The check looks up bills through ResidentBillController, so this rule needs the data
            // source.
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Item data = entity as Item;
            // ResidentBillHasItem returns a collection; any non-empty result blocks the delete,
            // and the message names the item by its Code.
            if (AppRuntime.Service.Resolve<ResidentBillController>().ResidentBillHasItem(data.Id).Count > 0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(data.Code, "驻厂检验单");
        }
    }

    [DisplayName("供应商删除验证规则")]
    [Description("关联供应商不能删除")]
    public class SupplierNoReferenceResidentBillRule : EntityRule<Supplier>
    {
        public SupplierNoReferenceResidentBillRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Supplier data = entity as Supplier;
            // This message does not name the supplier, only that a resident bill refers to it.
            if (AppRuntime.Service.Resolve<ResidentBillController>().ResidentBillHasSupplier(data.Id).Count > 0)
                e.BrokenDescription = "不能删除，供应商被驻厂检验单引用".L10N();
        }
    }

    


    [DisplayName("检验方式规则验证")]
    [Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : EntityRule<InspectionMode>
    {
        public UnDeleteInspetionMode()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InspectionMode data = entity as InspectionMode;
            // Unlike the other two rules, ResidentBillHasInspectionMode returns a bool, and the
            // message names the mode by Name.
            if (AppRuntime.Service.Resolve<ResidentBillController>().ResidentBillHasInspectionMode(data.Id))

                e.BrokenDescription = "检验方式{0}已被驻厂检验单引用，不允许删除".L10nFormat(data.Name);
        }
    }
}
