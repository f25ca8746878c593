/*
 * Sets up the WPF view of the email password-retrieval view model, where Email is the only
 * property shown.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Security;

namespace CYVIVO.Wpf.Rbac.Security
{
    public class EmailRetrievePwdViewModelViewConfig : WPFViewConfig<EmailRetrievePwdViewModel>
    {
        protected override void ConfigView()
        {
            this.View.Property(p => p.Email).Show();
        }
    }
}
