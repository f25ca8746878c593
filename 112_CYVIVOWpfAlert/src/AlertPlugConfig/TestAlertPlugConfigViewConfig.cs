/*
 * Sets up how TestAlertPlugConfig entities are shown in WPF. The list and details views both add
 * the default commands and show the Line property everywhere, while ConfigView adds nothing.
 */
using CYVIVO.Alert.AlertPlugs;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Alert.AlertPlugConfig
{
    class TestAlertPlugConfigViewConfig : WPFViewConfig<TestAlertPlugConfig>
    {
        protected override void ConfigView()
        {

        }
        protected override void ConfigListView()
        {
            View.UseDefaultCommands();
            // The disposable scope from OrderProperties applies to the properties declared inside
            // the using block.
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Line).Show(ShowInWhere.ShowAll);
            }

        }

        protected override void ConfigDetailsView()
        {
            View.UseDefaultCommands();
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Line).Show(ShowInWhere.ShowAll);
            }
        }
    }
}
