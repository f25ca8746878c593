/*
 * Maps GrassSilkSummary to table ZENNOTIA_GRASSSILK_SUM, makes every registered property a column,
 * indexes the work order and product id columns, and enables phantoms for the entity.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 领域模型配置，与数据库表直接对应
    /// </summary>
    class GrassSilkSummaryConfig : EntityConfig<GrassSilkSummary>
    {
        protected override void ConfigMeta()
        {
            //配置表映射
            Meta.MapTable("ZENNOTIA_GRASSSILK_SUM").MapAllProperties();

            //配置某个实体索引
            Meta.Property(GrassSilkSummary.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(GrassSilkSummary.ProductIdProperty).ColumnMeta.HasIndex();

            //配置实体级幻象
            Meta.EnablePhantoms();
        }
    }
}
