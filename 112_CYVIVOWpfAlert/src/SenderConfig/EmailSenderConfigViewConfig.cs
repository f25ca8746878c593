/*
 * Configures views for TestSenderConfig entities. The list view gets default commands, and both
 * the list and detail views show Email, Password and Url in entry and list modes. ConfigView is
 * left empty, so no general view settings are applied here.
 */
using CYVIVO.Alert.SenderPlugs;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Alert.SenderConfig
{
    class EmailSenderConfigViewConfig : WPFViewConfig<TestSenderConfig>
    {
        protected override void ConfigView()
        {
        }

        protected override void ConfigListView()
        {
            View.UseDefaultCommands();
            using (View.OrderProperties())
            {
                View.Property(p => p.Email).Show(ShowInWhere.录入|ShowInWhere.列表);
                View.Property(p => p.Password).Show(ShowInWhere.录入 | ShowInWhere.列表);
                View.Property(p => p.Url).Show(ShowInWhere.录入 | ShowInWhere.列表);
            }
        }

        protected override void ConfigDetailsView()
        {
            using (View.OrderProperties())
            {
                View.Property(p => p.Email).Show(ShowInWhere.录入 | ShowInWhere.列表);
                View.Property(p => p.Password).Show(ShowInWhere.录入 | ShowInWhere.列表);
                View.Property(p => p.Url).Show(ShowInWhere.录入 | ShowInWhere.列表);
            }
        }
    }
}
