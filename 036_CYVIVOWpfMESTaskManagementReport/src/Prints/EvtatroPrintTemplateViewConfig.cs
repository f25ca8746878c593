/*
 * Sets up the list, search and detail views for print templates by showing eight template
 * properties in all three places.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
  /// <summary>
  /// 模板管理配置
  /// </summary>
  public class EvtatroPrintTemplateViewConfig : WPFViewConfig<Core.EvtatroTemplates.EvtatroPrintTemplate>
  {
    protected override void ConfigView()
    {
      // Each property uses the same three-way flag, so it appears in search, list and detail. The
      // fields are file name, type, print type, state, size, file path, entity name and entity
      // type.
      View.Property(p => p.FileName).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.Type).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.PrintType).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.State).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.Size).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.FilePath).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.EntityName).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
      View.Property(p => p.EntityType).Show(ShowInWhere.Search | ShowInWhere.List | ShowInWhere.Detail);
    }
  }
}
