/*
 * Maps EquipPO onto the PO table and leaves the two department name properties out of the mapping,
 * since the controller computes them.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Common.NumberRules;
using CYVIVO.Equipments.EquipmentCards;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.ObjectModel;
namespace CYVIVO.EMS.EquipPOs
{
    class EquipPOConfig : EntityConfig<EquipPO>
    {
        #region 重载方法

        protected override void ConfigMeta()
        {
            Meta.MapTable("PO").MapAllProperties();
            // Without these two calls MapAllProperties would map the name properties to columns as
            // well.
            Meta.Property(EquipPO.OaManageDepartmentNameProperty).DontMapColumn();
            Meta.Property(EquipPO.OaUseDepartmentNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
        #endregion
    }
}
