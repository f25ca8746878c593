/*
 * Configures the selection view used to pick work orders. It lists the order number, product code
 * and name, specification model, planned begin and end dates, planned quantity, actual finish date
 * and state. It also defines the ReadonlyView group name that other view configs check.
 */
using CYVIVO.Wpf.Common;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.WorkOrders
{
    [ManagedProperty.CompiledPropertyDeclarer]
    internal class WorkOrderViewConfig : WPFViewConfig<WorkOrder>
    {
        /// <summary>
        /// WorkOrderPropertyValueViewConfig compares against this name to leave out inline editing
        /// and commands.
        /// </summary>
        public const string ReadonlyView = "ReadonlyView";

        protected override void ConfigSelectionView()
        {
            View.Property(p => p.No).ShowInList(150);
            // Product code and name appear in both the list and the detail view, while the
            // specification model is list-only.
            View.Property(p => p.ProductCode).HasLabel("产品编码").Show(ShowInWhere.BothListAndView);
            View.Property(p => p.ProductName).HasLabel("产品名称").Show(ShowInWhere.BothListAndView);
            View.Property(p => p.SpecificationModel).HasLabel("规格型号").ShowInList(170);

            View.Property(p => p.PlanBeginDate);
            View.Property(p => p.PlanEndDate);
            // The spin editor is set to zero decimals, so the planned quantity is edited and
            // displayed as a whole number.
            View.Property(p => p.PlanQty).UseSpinEditor(p => p.Decimals = 0).ShowInList(80);
            View.Property(p => p.ActuFinishDate);
            View.Property(p => p.State).ShowInList(80);
        }
    }
}
