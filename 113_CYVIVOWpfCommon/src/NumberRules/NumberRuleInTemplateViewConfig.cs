/*
 * Sets up the list of templates attached to a number rule, with form editing, three commands and
 * four labelled columns. Each column is read from the row's linked Template.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.NumberRules.Commands;

namespace CYVIVO.Wpf.Common.NumberRules
{
    internal class NumberRuleInTemplateViewConfig : WPFViewConfig<NumberRuleInTemplate>
    {


        #region Base Override

        protected override void ConfigView()
        {
        }

        protected override void ConfigListView()
        {
            View.FormEdit();
            View.UseCommands(typeof(NumberRuleSelectTemplateCommand));
            View.UseCommands(typeof(ListDeleteCommand));
            View.UseCommands(typeof(ExportCommand));
            // These paths go through the Template navigation, so each row shows fields of the
            // linked template and not of the link record itself.
            View.Property(p => p.Template.FileName).HasLabel("文件名").Show();
            View.Property(p => p.Template.Type).HasLabel("类型").Show();
            View.Property(p => p.Template.FilePath).HasLabel("路径").Show();
            View.Property(p => p.Template.State).HasLabel("状态").Show();
        }

        #endregion
    }
}
