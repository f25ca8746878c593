/*
 * Maps LineChangeRecord to the TM_LINE_CHANGE_REC table with all registered properties and enables
 * phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 产线换型记录映射
    /// </summary>
    class LineChangeRecordEntityConfig : EntityConfig<LineChangeRecord>
    {
        /// <summary>
        /// 映射实体的元数据
        /// </summary>      
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_LINE_CHANGE_REC").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
