/*
 * Sets up the TaskReportSelectView extended view for ChangeWorkOrderViewModel as a detail form. In
 * it the user picks a work order from a paged lookup and sees that order's product name, code and
 * model name as read-only fields. The lookup's candidates come from DispatchController and are
 * limited to the view model's current workcell.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.TaskManagement.Dispatchs;
    using CYVIVO.MES.WIP;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.MetaModel;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.MES.WIP;
    using System.Runtime.CompilerServices;

    [CompiledPropertyDeclarer]
    internal class ChangeWorkOrderViewModelExtViewConfig : WPFViewConfig<ChangeWorkOrderViewModel>
    {
        public static readonly string TaskReportSelectView = "TaskReportSelectView";

        protected override void ConfigView()
        {
            // The group is declared on every ConfigView call, but its properties are set up only
            // when the view being built belongs to that group.
            base.View.DeclareExtendViewGroup<ChangeWorkOrderViewModel>(new string[] { TaskReportSelectView });
            if (base.ViewGroup == TaskReportSelectView)
            {
                this.ConfigTaskReportSelectView();
            }
        }

        protected void ConfigTaskReportSelectView()
        {
            base.View.UseDetail<ChangeWorkOrderViewModel>(1, null, null, null, null, null);
            // The lookup returns an empty list unless the entity is a ChangeWorkOrderViewModel
            // whose workcell is set and has a non-zero ResourceId. Otherwise the paging and search
            // arguments go straight to GetWorkOrders along with the workcell's resource and
            // process ids.
            base.View.Property<ChangeWorkOrderViewModel>(p => p.WorkOrder).HasLabel("工单号").UseDataSource<ChangeWorkOrderViewModel>((e, p, s) => {
                EntityList<WorkOrder> list = new EntityList<WorkOrder>();
                ChangeWorkOrderViewModel source = e as ChangeWorkOrderViewModel;
                if (source == null)
                {
                    return list;
                }
                Workcell workcell = source.Workcell;
                return ((workcell != null) && (workcell.ResourceId != 0.0)) ? AppRuntime.Service.Resolve<DispatchController>().GetWorkOrders(p, s, workcell.ResourceId, workcell.ProcessId) : list;
            }).UsePagingLookUpEditor<ChangeWorkOrderViewModel>(config => config.ReloadDataOnPopping = true).ShowInDetail<ChangeWorkOrderViewModel>(null, null, null, false);
            base.View.Property<ChangeWorkOrderViewModel>(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail<ChangeWorkOrderViewModel>(null, null, null, false).Readonly<ChangeWorkOrderViewModel>();
            base.View.Property<ChangeWorkOrderViewModel>(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail<ChangeWorkOrderViewModel>(null, null, null, false).Readonly<ChangeWorkOrderViewModel>();
            base.View.Property<ChangeWorkOrderViewModel>(p => p.WorkOrder.Product.Model.Name).HasLabel("产品型号").ShowInDetail<ChangeWorkOrderViewModel>(null, null, null, false).Readonly<ChangeWorkOrderViewModel>();
        }
    }
}
