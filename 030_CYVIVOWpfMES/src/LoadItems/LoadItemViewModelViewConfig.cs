/*
 * Sets up the LoadItemViewModel view as non-editable, with RefreshCommand added after the existing
 * commands are cleared, and with a fixed set of item and quantity properties.
 */
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.LoadItems
{
    public class LoadItemViewModelViewConfig : WPFViewConfig<LoadItemViewModel>
    {
        protected override void ConfigView()
        {
            this.View.DisableEditing();
            // Clearing first means RefreshCommand is added to an emptied command set rather than
            // alongside the inherited ones.
            this.View.ClearCommands(true);
            this.View.UseCommands(typeof(Commands.RefreshCommand));
            // Each property below is shown everywhere ShowInWhere.All covers, in the order listed.
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.ItemCode).Show(ShowInWhere.All);
                this.View.Property(p => p.ItemName).Show(ShowInWhere.All);
                this.View.Property(p => p.ItemSpecificationModel).Show(ShowInWhere.All);
                this.View.Property(p => p.IsMedicalDevice).Show(ShowInWhere.All);
                this.View.Property(p => p.IsSnManage).Show(ShowInWhere.All);
                this.View.Property(p => p.UnitUsage).Show(ShowInWhere.All);
                this.View.Property(p => p.Qty).Show(ShowInWhere.All);
                this.View.Property(p => p.ProductBatch).Show(ShowInWhere.All);
                this.View.Property(p => p.UDI).Show(ShowInWhere.All);
                this.View.Property(p => p.LoadQty).Show(ShowInWhere.All);
                this.View.Property(p => p.RemindQty).Show(ShowInWhere.All);
            }
        }
    }
}
