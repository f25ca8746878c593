/*
 * Blocks deletion of an item, a supplier or an inspection mode while any supplier shipment
 * inspection bill still refers to it. Each of the three rules is scoped to delete and resolves
 * SupplierShipBillController from AppRuntime.Service. It then fetches the bills that match the
 * entity's Id and sets a localized BrokenDescription when that list is non-empty. An empty list
 * leaves the rule passing, so the delete may go ahead.
 */
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using static CYVIVO.Domain.RF;
using CYVIVO.QMS.Common;

using CYVIVO.Defects.InspectionItems;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoRefSupShipBillRule : EntityRule<Item>
    {
        public ItemNoRefSupShipBillRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            // The check reads bills through the controller, so the rule is marked to connect to
            // the data source. The other two rules use the same pair of settings.
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Item item = entity as Item;

            // Only the count matters: a single referencing bill is enough to break the rule. The
            // message names the item by its Code together with the bill type label.
            var count = AppRuntime.Service.Resolve<SupplierShipBillController>().SupplierShipBillByItemId(item.Id).Count;
            if (count > 0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "供应商出货检验单");
        }
    }

    [DisplayName("供应商删除验证规则")]
    [Description("关联供应商不能删除")]
    public class SupplierNoRefSupShipBillRule : EntityRule<Supplier>
    {
        public SupplierNoRefSupShipBillRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Supplier supplier = entity as Supplier;

            // Unlike the item rule, this message does not name the supplier; it is a fixed
            // localized text.
            var count = AppRuntime.Service.Resolve<SupplierShipBillController>().GetSupplierShipBySupId(supplier.Id).Count;
            if (count > 0)
                e.BrokenDescription = "不能删除，供应商被供应商出货检验单引用".L10N();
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
            InspectionMode inspMode = entity as InspectionMode;

            // The lookup is by inspection mode Id, while the message shows the mode's Name.
            var count = AppRuntime.Service.Resolve<SupplierShipBillController>().SupplierShipBillByInspModeId(inspMode.Id).Count;
            if (count > 0)
                e.BrokenDescription = "不能删除，检验方式{0}已被供应商出货检验单引用".L10nFormat(inspMode.Name);
        }
    }
}
