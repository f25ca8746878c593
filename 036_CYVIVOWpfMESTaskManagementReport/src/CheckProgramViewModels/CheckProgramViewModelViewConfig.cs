/*
 * Sets up the check-program detail form, which has two columns of read-only work order and item
 * fields and a child list of BOM program rows. The child list's loader reads the parent's
 * StationId and WorkOrderId and asks ProgramfileController for the matching rows.
 */
using CYVIVO.Domain;
using CYVIVO.MES.Programfiles;
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.Services;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels
{
    public class CheckProgramViewModelViewConfig : WPFViewConfig<CheckProgramViewModel>
    {
        protected override void ConfigView()
        {
            // Access to this view follows the permissions given to TaskReportViewModel.
            this.View.AssignAuthorize(typeof(TaskReportViewModel));
        }

        protected override void ConfigDetailsView()
        {
            this.View.HasDetailColumnsCount(2);
            this.View.Property(p => p.WorkOrder.No).HasLabel("工单号").Readonly();
            this.View.Property(p => p.ItemName).Readonly();
            this.View.Property(p => p.ItemCode).Readonly();
            this.View.Property(p => p.SpecificationModel).Readonly();
            this.View.Property(p => p.WorkOrder.OrderQty).HasLabel("订单数量").Readonly();

            // 添加BOM物料程序信息集合
            this.View.AttachChildrenProperty(typeof(CheckProgramBomViewModel),
                e =>
                {
                    var pageQuery = e as ChildPagingDataArgs;
                    var parent = e.Parent as CheckProgramViewModel;
                    // If the parent is not a CheckProgramViewModel, an empty list is returned, so
                    // the child grid shows no rows.
                    if (parent == null) return new EntityList<CheckProgramBomViewModel>();
                    var service = AppRuntime.Service.Resolve<ProgramfileController>();
                    // Rows are looked up by the parent record's station and work order. Null is
                    // passed for the two remaining arguments.
                    var dataList= service.GetProgramBomByWorkOrderId(parent.StationId, parent.WorkOrderId,
                        null, null);

                    return dataList;
                }, "ListView").HasLabel("BOM物料程序信息").Show(ChildShowInWhere.Details);
        }
    }
}
