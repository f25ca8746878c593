/*
 * Maps MarkDetail to table MES_MARK_DTL with every property as a column, widens the ItemName
 * column and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Marks
{
    internal class MarkDetailConfig : EntityConfig<MarkDetail>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_MARK_DTL").MapAllProperties();
            Meta.Property(MarkDetail.ItemNameProperty).ColumnMeta.HasLength(480);

            Meta.EnablePhantoms();
        }
    }
}
