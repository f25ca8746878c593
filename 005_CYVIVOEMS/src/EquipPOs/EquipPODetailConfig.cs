/*
 * Maps EquipPODetail to the PO_DTL table and widens two item extension columns. It also adds a
 * rule that forbids duplicate line numbers within one order.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.PO.PurchaseOrders;
namespace CYVIVO.EMS.EquipPOs
{
    class EquipPODetailConfig : EntityConfig<EquipPODetail>
    {
        #region 重载方法
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { EquipPODetail.LineNoProperty, EquipPODetail.PurchaseOrderIdProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N()
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.New | EntityStatusScopes.Modified,
            });
        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("PO_DTL").MapAllProperties();
            // Explicit lengths for the extension property column (480) and its name column (2000).
            Meta.Property(PurchaseOrderDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);           //物料扩展属性
            Meta.Property(PurchaseOrderDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);      //物料扩展属性名称  
            Meta.EnablePhantoms();
        }
        #endregion
    }
}
