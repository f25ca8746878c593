/*
 * Blocks deleting a supplier while any item inspection-characteristics record still refers to it.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Tech;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("供应商删除验证规则")]
    [Description("供应商被引用不允许删除")]
    public class SupplierNoReferenceIqcBillRule : EntityRule<Supplier>
    {
        public SupplierNoReferenceIqcBillRule()
        {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true; //会查数据库
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Supplier supplier = entity as Supplier;
            // The list is fetched by supplier Id through the resolved
            // ItemInspCharacteristicsController. One or more entries break the rule, and zero lets
            // the delete proceed.
            if (AppRuntime.Service.Resolve<ItemInspCharacteristicsController>().GetInspCharacteristicsList(supplier.Id).Count > 0)
                e.BrokenDescription = "不能删除，供应商被物料检验特性引用".L10N();
        }
    }
}
