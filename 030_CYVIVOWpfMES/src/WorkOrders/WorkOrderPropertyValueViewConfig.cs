/*
 * Enables inline editing and the default commands for work order property values in every view
 * group except WorkOrderViewConfig.ReadonlyView.
 */
using System.Linq.Expressions;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.Wpf.MES.WorkOrders
{
    internal class WorkOrderPropertyValueViewConfig : WPFViewConfig<WorkOrderPropertyValue>
    {
        protected override void ConfigView()
        {
            if (this.ViewGroup != WorkOrderViewConfig.ReadonlyView)
            {
                View.InlineEdit();
                View.UseDefaultCommands();
            }
        }
    }
}
