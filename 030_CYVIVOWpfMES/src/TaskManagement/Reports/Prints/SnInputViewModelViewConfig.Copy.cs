/*
 * Configures the serial number grid: it shows code, name, specification and usage as read-only
 * list columns and leaves Sn editable.
 */
using CYVIVO;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.View;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    public class SnInputViewModelViewConfig : WPFViewConfig<SnInputViewModel>
    {
        protected override void ConfigView()
        {
            // Sets the view's display name to the serial number entry label.
            this.View.DomainName("序列号录入");
            // The properties inside this block take their order from the sequence of these calls.
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.ItemCode).HasLabel("物料编码").Show(ShowInWhere.List).Readonly();
                this.View.Property(p => p.ItemName).HasLabel("物料名称").Show(ShowInWhere.List).Readonly();
                this.View.Property(p => p.SpecificationModel).HasLabel("规格型号").Show(ShowInWhere.List).Readonly();
                this.View.Property(p => p.UnitUsage).HasLabel("用量").Show(ShowInWhere.List).Readonly();
                // Sn is the only column here without Readonly.
                this.View.Property(p => p.Sn).HasLabel("序列号").Show(ShowInWhere.List);
            }
        }
    }
}
