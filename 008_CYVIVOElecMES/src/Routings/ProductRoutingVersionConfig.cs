/*
 * Maps ProductRoutingVersion to table TECH_PRODUCT_RT_VERSION and maps all of its registered
 * properties.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Routings
{
	/// <summary>
	/// 工艺路线版本下的产品对应的工序BOM
	/// </summary>
    internal class ProductRoutingVersionConfig : EntityConfig<ProductRoutingVersion>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including the Id and reference properties, is mapped
            // here.
            Meta.MapTable("TECH_PRODUCT_RT_VERSION").MapAllProperties();	
            Meta.EnablePhantoms();	
        }
    }
}
