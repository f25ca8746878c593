/*
 * Sets up the login form as a single-column detail view that lists the user name first and then
 * the password, with the password property bound to a password editor instead of the default one.
 */
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.MES.WIP
{
    public class LoginViewModelViewConfig : WPFViewConfig<LoginViewModel>
    {
        /// <summary>
        /// Configures the view.
        /// </summary>
        protected override void ConfigView()
        {
            View.HasDetailColumnsCount(1);
        }

        /// <summary>
        /// Configures the details view.
        /// </summary>
        protected override void ConfigDetailsView()
        {
            using (View.OrderProperties())
            {
                View.Property(p => p.UserName);
                View.Property(p => p.Password)
                    .UsePasswordEditor();
            }
        }
    }
}
