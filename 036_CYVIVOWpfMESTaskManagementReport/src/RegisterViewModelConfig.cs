/*
 * Configures two views: the RegisterViewModel detail form, with a save command and RegisterInfoId
 * shown, and the RegisterInfo selection view, which lists register number, effect day, UdiModel
 * and product name.
 */
using CYVIVO;
using CYVIVO.MES.RegisterInfos;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    public class RegisterViewModelViewConfig : WPFViewConfig<RegisterViewModel>
    {
        protected override void ConfigDetailsView()
        {
            View.UseCommands(WPFCommandNames.FormSave);

            // ShowInWhere values are OR-combined, so the property appears in both Selection and
            // Details.
            View.Property(p => p.RegisterInfoId).Show((ShowInWhere.Selection| ShowInWhere.Details));
        }
    }

    public class RegisterInfoViewConfig : WPFViewConfig<RegisterInfo>
    {
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.RegisterNo).Show((ShowInWhere.Selection | ShowInWhere.Details));
            View.Property(p => p.EffectDay).Show((ShowInWhere.Selection| ShowInWhere.Details));
            View.Property(p => p.UdiModel).Show((ShowInWhere.Selection| ShowInWhere.Details));
            View.Property(p => p.ProductName).Show((ShowInWhere.Selection| ShowInWhere.Details));
        }
    }
}
