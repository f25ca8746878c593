/*
 * Lays out the packaging collection screen as a four-column detail form. It has an unnamed group
 * holding tips, error and barcode, and a work order group. The work order group shows order
 * number, product code and name, planned quantity and the view model's ReportQty, all read-only.
 * It also adds the restart-collection and change-work-order commands and applies authorization for
 * MoveViewModel.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Common;

namespace CYVIVO.Wpf.MES.WIP.Moves
{
    /// <summary>
    /// 包装采集：提示、工单信息与累计报工数，可重新采集、切换在制工单
    /// </summary>
    class MoveViewModelViewConfig : WPFViewConfig<MoveViewModel>
    {
        protected override void ConfigView()
        {
            View.AssignAuthorize(typeof(MoveViewModel));
            View.UseCommands(typeof(CollectRestartCommand), typeof(MoveChangeWorkOrderCommand));

            View.UseDetail(4);
            using (View.OrderProperties(1))
            {
                // Tips, error and barcode use the same ShowInDetail arguments, so they share one
                // layout in the first group.
                using (View.DeclareGroup(string.Empty))
                {
                    View.Property(p => p.Tips).UseTipsEditor().ShowInDetail(0, 4);
                    View.Property(p => p.Error).UseErrorEditor().ShowInDetail(0, 4);
                    View.Property(p => p.Barcode).UseBarcodeEditor().ShowInDetail(0, 4);
                }
                using (View.DeclareGroup("工单信息", true))
                {
                    // These fields are reached through the WorkOrder navigation path, so they show
                    // the work order the view model currently holds. Each takes one column and
                    // cannot be edited.
                    View.Property(p => p.WorkOrder.No).UseWorkOrderDetailEditor().HasLabel("工单号").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.WorkOrder.PlanQty).HasLabel("计划数量").ShowInDetail(null, 1, null, false).Readonly();
                    View.Property(p => p.ReportQty).ShowInDetail(null, 1, null, false).Readonly();
                }
            }
        }
    }
}
