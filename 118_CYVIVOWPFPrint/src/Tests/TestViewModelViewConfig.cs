/*
 * Builds the dialog's details view as an edit form for name, template and config, after the base
 * setup.
 */
using CYVIVO.Wpf.Print.Tests;

namespace CYVIVO.Wpf.Print.Tests
{
    class TestViewModelViewConfig : WPFViewConfig<TestViewModel>
    {
        protected override void ConfigDetailsView()
        {
            base.ConfigDetailsView();
            View.FormEdit();
            View.Property(p => p.Name);
            View.Property(p => p.Template);
            View.Property(p => p.Config);
        }
    }
}
