/*
 * Maps MarkReTaskReport to table MES_MARK_RE_TR, sets the Sn column length to 100, which matches
 * its MaxLength, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Marks
{
    internal class MarkReTaskReportConfig : EntityConfig<MarkReTaskReport>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_MARK_RE_TR").MapAllProperties();
            Meta.Property(MarkReTaskReport.SnProperty).ColumnMeta.HasLength(100);

            Meta.EnablePhantoms();
        }
    }
}
