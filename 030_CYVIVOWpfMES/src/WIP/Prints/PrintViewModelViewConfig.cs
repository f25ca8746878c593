/*
 * Configures the production print view. Access control is keyed on the PrintViewModel type, two
 * commands are attached, and the detail form uses six columns. The form has three groups: message
 * fields across the top, read-only work-order details reached through WorkOrder and its Product,
 * and print settings ending in a report button.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Prints;

namespace CYVIVO.Wpf.MES.WIP.Prints
{
    /// <summary>
    /// 生产报表元数据视图
    /// </summary>
    public class PrintViewModelViewConfig : WPFViewConfig<PrintViewModel>
    {
        protected override void ConfigView()
        {
            // Authorization is keyed on the PrintViewModel type.
            this.View.AssignAuthorize(typeof(PrintViewModel));

            // These are the only commands attached to this view.
            this.View.UseCommands(typeof(CollectRestartCommand), typeof(ChangeWorkOrderCommand));

            // The detail form is six columns wide. The tip and error editors below are given the
            // value 6 to match this width.
            this.View.UseDetail(6);
            using (this.View.OrderProperties(1))
            {
                // An untitled group holds the message editors. Its third argument is false here,
                // as it is for the print group; only the work-order group passes true.
                using (this.View.DeclareGroup(string.Empty, null, false))
                {
                    this.View.Property(p => p.Tips).UseEditor("TipsEditor").ShowInDetail(0d, 6, null, true);
                    this.View.Property(p => p.Error).UseEditor("ErrorEditor").ShowInDetail(0d, 6, null, true);
                }

                using (this.View.DeclareGroup("工单信息".L10N(), null, true))
                {
                    // Every work-order field is read-only here, and the work-order number uses its
                    // own named editor.
                    this.View.Property(p => p.WorkOrder.No).HasLabel("工单号").UseEditor("WorkOrderEditor").ShowInDetail(row: 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(row: 2).Readonly();
                    this.View.Property(p => p.WorkOrder.PlanQty).HasLabel("计划数量").ShowInDetail(row: 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(row: 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.SpecificationModel).HasLabel("产品型号").ShowInDetail(row: 2).Readonly();
                }

                using (this.View.DeclareGroup("打印信息".L10N(), null, false))
                {
                    // The print settings get both a detail row and the GridList|Hide flags, as in
                    // the print template view config.
                    this.View.Property(p => p.IsMedicalDevice).ShowInDetail(row: 1).Show(ShowInWhere.GridList | ShowInWhere.Hide);
                    this.View.Property(p => p.PrintTemplate).ShowInDetail(row: 1).Show(ShowInWhere.GridList | ShowInWhere.Hide);
                    this.View.Property(p => p.NumberRule).ShowInDetail(row: 1).Show(ShowInWhere.GridList | ShowInWhere.Hide);
                    this.View.Property(p => p.ProductBatch).ShowInDetail(row: 2).Show(ShowInWhere.GridList | ShowInWhere.Hide);
                    // A button labelled 报工 is bound to OnTaskReportClickHandle. It has no detail
                    // row, unlike the fields above it.
                    this.View.Property(p => p.OnTaskReportClickHandle).UseButtonEditor(t => t.Text = "报工").Show(ShowInWhere.GridList | ShowInWhere.Hide);
                }
            }
            
        }
    }
}
