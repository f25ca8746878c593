/*
 * Maps RoutingBomImportRecord to the TECT_ROUTING_BOM_IMP_REC table with all of its properties as
 * columns. It also puts an index on the RoutingBomId column and enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Routings.RoutingBoms.ImportBoms
{
    /// <summary>
    /// 工序BOM导入记录配置
    /// </summary>
    class RoutingBomImportRecordConfig : EntityConfig<RoutingBomImportRecord>
    {

        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            //  TECT_ROUTING_BOM_IMP_REC       
            this.Meta.MapTable("TECT_ROUTING_BOM_IMP_REC").MapAllProperties();

            //索引
            this.Meta.Property(RoutingBomImportRecord.RoutingBomIdProperty).ColumnMeta.HasIndex();

            this.Meta.EnablePhantoms();
        }
    }
}
