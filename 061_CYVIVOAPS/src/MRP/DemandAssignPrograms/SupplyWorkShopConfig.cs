/*
 * Maps SupplyWorkShop to table APS_SUPPLY_WORKSHOP with all properties, and enables phantoms and
 * sorting in its metadata.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
    /// <summary>
    /// 元数据功能配置
    /// </summary>
    class SupplyWorkShopConfig : EntityConfig<SupplyWorkShop>
    {
        protected override void ConfigMeta()
        {
            //表映射与字段映射
            Meta.MapTable("APS_SUPPLY_WORKSHOP")
           .MapAllProperties();

            Meta.EnablePhantoms();
            Meta.EnableSort();

        }
    }
}
