/*
 * Sets up the search criteria for display points. The general view shows and orders the code,
 * name, resource and process filters, and the list view shows the same four properties as columns.
 */
using CYVIVO.ESop.Displays;
using CYVIVO.Wpf.Resources;

namespace CYVIVO.Wpf.ESop.Displays
{
    internal class DisplayPointCriteriaViewConfig : WPFViewConfig<DisplayPointCriteria>
    {
        protected override void ConfigView()
        {
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Code).Show();
                this.View.Property(p => p.Name).Show();
                // The resource filter and the resource column both use the enterprise resource
                // editor.
                this.View.Property(p => p.Resource).UseEnterpriseResourceEditor().Show();
                this.View.Property(p => p.Process).Show();
            }
        }

        protected override void ConfigListView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Resource).UseEnterpriseResourceEditor();
            this.View.Property(p => p.Process);
        }
    }
}
