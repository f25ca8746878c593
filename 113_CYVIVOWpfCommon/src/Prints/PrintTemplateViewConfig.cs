/*
 * Sets up how PrintTemplate entities appear in the WPF list, selection and query views and in an
 * extra view group named by LookView. ConfigView declares that group and applies LookViewConfig
 * only when the current ViewGroup equals it. The list view turns on form editing, adds the
 * template commands and replaces the generic enable and disable commands with template versions.
 * The details view is left empty.
 */
using System;
using CYVIVO;
using CYVIVO.Common.Prints;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Commands;
using CYVIVO.Wpf.Common.Prints.Commands;

namespace CYVIVO.Wpf.Common.Prints
{
    using Model = CYVIVO.Common.Prints.PrintTemplate;

    class PrintTemplateViewConfig : CYVIVO.WPFViewConfig<Model>
    {
        /// <summary>
        /// ConfigView compares ViewGroup with this string, so renaming it changes which group gets
        /// the layout in LookViewConfig.
        /// </summary>
        public const string LookView = "LookViewConfig";

        protected void LookViewConfig()
        {
            // All eight properties are declared inside the scope returned by OrderProperties(1),
            // and that scope is disposed when the block ends.
            using (base.View.OrderProperties(1))
            {
                base.View.ClearCommands(true);
                // Each of the eight properties gets the same ShowInWhere value, cast from 15, and
                // they come in the same order as in the list view.
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FileName)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Type)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.PrintType)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Size)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FilePath)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.EntityName)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.EntityType)).Show((CYVIVO.Domain.ShowInWhere)15);
                base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.State)).Show((CYVIVO.Domain.ShowInWhere)15);
            }
        }

        protected override void ConfigView()
        {
            // In every other group, ConfigView does nothing beyond declaring the extra group.
            base.View.DeclareExtendViewGroup(new string[] { LookView });
            if (base.ViewGroup == LookView)
            {
                LookViewConfig();
            }
        }

        protected override void ConfigListView()
        {
            // Records in the list are edited through a form.
            base.View.FormEdit();
            // Commands are added one type per call: export, two add commands, designer and delete.
            base.View.UseCommands(new object[] { typeof(ExportCommand) });
            base.View.UseCommands(new object[] { typeof(AddPrintableCommand) });
            base.View.UseCommands(new object[] { typeof(AddBillPrintSourceCommand) });
            base.View.UseCommands(new object[] { typeof(DesignerCommand) });
            base.View.UseCommands(new object[] { typeof(DeleteTemplateCommand) });
            // The generic Disable and Enable commands are replaced by their template-specific
            // types, not added next to them.
            base.View.ReplaceCommands(typeof(DisableCommand), typeof(TemplateDisableCommand));
            base.View.ReplaceCommands(typeof(EnableCommand), typeof(TemplateEnableCommand));
            // The list shows the same eight properties as LookViewConfig, but without a Show call.
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FileName));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Type));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.PrintType));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Size));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FilePath));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.EntityName));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.EntityType));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.State));
        }

        /// <summary>
        /// The details view gets no configuration at all.
        /// </summary>
        protected override void ConfigDetailsView()
        {
        }

        protected override void ConfigSelectionView()
        {
            // The selection view is narrowed to file name, type, size and path.
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FileName));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Type));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Size));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FilePath));
        }

        protected override void ConfigQueryView()
        {
            // Queries can filter by file name, type and state only.
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.FileName));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.Type));
            base.View.Property((System.Linq.Expressions.Expression<System.Func<Model, object>>)((CYVIVO.Common.Prints.PrintTemplate p) => p.State));
        }
    }
}
