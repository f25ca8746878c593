/*
 * Builds an extension view group on ChangeWorkOrderViewModel for picking a work order. ConfigView
 * registers the group and fills in its layout only when the group being built is that one. The
 * work order picker asks the dispatch controller for candidates, filtered by the view model's
 * workcell resource, process and finish-order flag. Product name, code and model are shown
 * read-only beneath it.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    //更换工单视图扩展
    [CompiledPropertyDeclarer]

    class ChangeWorkOrderViewModelExtViewConfig : WPFViewConfig<ChangeWorkOrderViewModel>
    {
        public static readonly string TaskReportSelectView = "TaskReportSelectView";  //视图扩展

        protected override void ConfigView()
        {
            // The group is declared on every ConfigView call, but the properties below are set up
            // only when ViewGroup matches it.
            View.DeclareExtendViewGroup<ChangeWorkOrderViewModel>(TaskReportSelectView);
            if (ViewGroup == TaskReportSelectView)
                ConfigTaskReportSelectView();
        }

        //回传工单视图扩展
        protected void ConfigTaskReportSelectView()
        {
            // The detail layout uses a single column.
            View.UseDetail(1);

            View.Property(p => p.WorkOrder).HasLabel("工单号")
                .UseDataSource((e, p, s) =>
                {
                    EntityList<WorkOrder> defaultWorkOrders = new EntityList<WorkOrder>();
                    // If the entity is not a ChangeWorkOrderViewModel, the picker gets an empty
                    // list instead of an error.
                    if (!(e is ChangeWorkOrderViewModel taskReportViewModel))
                        return defaultWorkOrders;

                    Workcell workcell = taskReportViewModel.Workcell;
                    // With no workcell, or a ResourceId of 0, no query is made and the list stays
                    // empty.
                    if (workcell == null || workcell.ResourceId.Equals(0))
                        return defaultWorkOrders;

                    var dispatchController = AppRuntime.Service.Resolve<DispatchController>();
                    // The p and s arguments go to GetWorkOrders unchanged, along with the
                    // resource, process and show-finished flag.
                    return dispatchController.GetWorkOrders(p, s, workcell.ResourceId, workcell.ProcessId, taskReportViewModel.IsShowFinishOrder);
                })
                .UsePagingLookUpEditor(b =>
                {
                    // Reloading each time the popup opens means a changed workcell or
                    // IsShowFinishOrder is picked up on the next open.
                    b.ReloadDataOnPopping = true;
                })
                .ShowInDetail();

            View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail().Readonly();
            View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail().Readonly();

            View.Property(p => p.WorkOrder.Product.Model.Name).HasLabel("产品型号").ShowInDetail().Readonly();

            // Order number 10 sets where the show-finished checkbox sits among the detail fields.
            View.Property(p => p.IsShowFinishOrder).ShowInDetail().HasOrderNo(10);
        }
    }
}
