/*
 * Maps every SupplierRequire property to the CSM_SUPPLIER_REQUIRE table and enables phantoms for
 * the entity.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 供应商送货要求
    /// </summary>
    internal class SupplierRequireConfig : EntityConfig<SupplierRequire>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CSM_SUPPLIER_REQUIRE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
