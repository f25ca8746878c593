/*
 * Maps MarkRecord to table MES_MARK_RECORD with all properties as columns and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Marks
{
    internal class MarkRecordConfig : EntityConfig<MarkRecord>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_MARK_RECORD").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
