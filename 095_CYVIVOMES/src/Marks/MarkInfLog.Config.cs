/*
 * Maps MarkInfLog to table MES_MARK_INF_LOG with all properties as columns, enables phantoms, and
 * gives each text column twice the MaxLength declared on the entity: 100 becomes 200, 255 becomes
 * 510, 2000 becomes 4000 and 5000 becomes 10000.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Marks
{
    internal class MarkInfLogConfig : EntityConfig<MarkInfLog>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_MARK_INF_LOG").MapAllProperties();
            Meta.Property(MarkInfLog.SNProperty).ColumnMeta.HasLength(200);
            Meta.Property(MarkInfLog.UsernameProperty).ColumnMeta.HasLength(510);
            Meta.Property(MarkInfLog.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(MarkInfLog.RequestContentProperty).ColumnMeta.HasLength(10000);
            Meta.Property(MarkInfLog.ResponseContentProperty).ColumnMeta.HasLength(10000);

            Meta.EnablePhantoms();
        }
    }
}
