/*
 * Maps the label retention entity to its table, indexes the trace main data id that lookups filter
 * on, and enables inventory organization handling.
 */
using CYVIVO.DataTrace.Business.DataTracePackageRetentions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
  internal class DataTraceLabelRetentionConfig : EntityConfig<DataTraceLabelRetention>
  {
    /// <summary>
    /// 配置实体元模型
    /// </summary>
    protected override void ConfigMeta()
    {
      Meta.MapTable("DTRC_LABEL_RET").MapAllProperties();
      Meta.Property(DataTraceLabelRetention.TraceMainDataIdProperty).ColumnMeta.HasIndex();

      Meta.EnableInvOrg();
    }
  }

}
