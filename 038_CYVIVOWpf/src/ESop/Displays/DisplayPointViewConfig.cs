/*
 * Sets up display points for two uses. The first is an inline-editable list with the default
 * commands. The second is a selection view. Both show code, name, resource and remark in the same
 * order, and the resource field uses the enterprise resource editor.
 */
using CYVIVO.ESop.Displays;
using CYVIVO.Wpf.Resources;

namespace CYVIVO.Wpf.ESop.Displays
{
    internal class DisplayPointViewConfig : WPFViewConfig<DisplayPoint>
    {
        protected override void ConfigListView()
        {
            this.View.InlineEdit();
            this.View.UseDefaultCommands();
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Code);
                this.View.Property(p => p.Name);
                this.View.Property(p => p.Resource).UseEnterpriseResourceEditor();
                this.View.Property(p => p.Remark);
            }
        }

        protected override void ConfigSelectionView()
        {
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Code);
                this.View.Property(p => p.Name);
                this.View.Property(p => p.Resource).UseEnterpriseResourceEditor();
                this.View.Property(p => p.Remark);
            }
        }
    }
}
