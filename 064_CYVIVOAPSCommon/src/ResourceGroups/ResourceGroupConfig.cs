/*
 * Maps ResourceGroup to the APS_RESOURCE_GROUP table, mapping all of its properties and widening
 * three string columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 资源组配置
    /// </summary>
    class ResourceGroupConfig : EntityConfig<ResourceGroup>
    {

        /// <summary>
        /// 配置自身属性
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_RESOURCE_GROUP").MapAllProperties();
            // Each column length is double the entity's MaxLength: 80 becomes 160, 200 becomes
            // 400, and 2000 becomes 4000.
            Meta.Property(e => e.Code).ColumnMeta.HasLength(160);
            Meta.Property(e => e.Name).ColumnMeta.HasLength(400);
            Meta.Property(e => e.Remark).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
