/*
 * Sets up the WPF views for NumberSegment. It attaches the export, init, enable and disable
 * commands, and chooses which properties each view shows.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.NumberRules.Commands;

namespace CYVIVO.Wpf.Common.NumberRules
{
    class NumberSegmentViewConfig : WPFViewConfig<NumberSegment>
    {
        /// <summary>
        /// Enable and disable are registered together, and their CanExecute checks depend on the
        /// Status value that the list and query views show.
        /// </summary>
        protected override void ConfigView()
        {
            this.View.UseCommands(typeof(ExportCommand));
            this.View.UseCommands(typeof(NumberSegmentInitCommand));
            this.View.UseCommands(typeof(NumberSegmentEnableCommand));
            this.View.UseCommands(typeof(NumberSegmentDisableCommand));
        }

        /// <summary>
        /// Status is shown in the list so users can see which rows the enable and disable commands
        /// will accept.
        /// </summary>
        protected override void ConfigListView()
        {
            this.View.Property(p => p.Name);
            this.View.Property(p => p.AlgorithmClass);
            this.View.Property(p => p.Type);
            this.View.Property(p => p.DllName);
            this.View.Property(p => p.Status);
        }

        protected override void ConfigDetailsView()
        {
        }

        /// <summary>
        /// The selection view leaves out Status and shows only the identifying and algorithm
        /// fields.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Name);
            this.View.Property(p => p.AlgorithmClass);
            this.View.Property(p => p.Type);
            this.View.Property(p => p.DllName);
        }

        /// <summary>
        /// The query view includes Status, so users can filter segments by 启用 or 停用. Here DllName
        /// is listed before Type, unlike in the list view.
        /// </summary>
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Name);
            this.View.Property(p => p.AlgorithmClass);
            this.View.Property(p => p.DllName);
            this.View.Property(p => p.Type);
            this.View.Property(p => p.Status);
        }
    }


}
