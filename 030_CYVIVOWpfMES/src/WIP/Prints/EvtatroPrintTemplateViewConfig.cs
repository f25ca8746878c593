/*
 * Sets the display of eight EvtatroPrintTemplate metadata properties. Each one gets the same flag
 * pair, GridList combined with Hide, through one Show call per property.
 */
using CYVIVO.Core.EvtatroTemplates;
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.WIP.Prints
{
    /// <summary>
    /// 打印模板元数据视图
    /// </summary>
    public class EvtatroPrintTemplateViewConfig : WPFViewConfig<EvtatroPrintTemplate>
    {
        protected override void ConfigView()
        {

            // Each line repeats the same combined flag. A property added to this list should use
            // the same pair so that it is treated like the other seven.
            this.View.Property(p => p.FileName).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.Type).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.PrintType).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.State).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.Size).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.FilePath).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.EntityName).Show(ShowInWhere.GridList | ShowInWhere.Hide);
            this.View.Property(p => p.EntityType).Show(ShowInWhere.GridList | ShowInWhere.Hide);

        }
    }
}
