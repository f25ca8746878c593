/*
 * Sets up the WPF views for the config: default commands, then the same three properties, in the
 * same order, in both list and details views.
 */
using CYVIVO.Wpf;
using CYVIVO.Wpf.Editors;
using CYVIVO.Senders.WxWorkSender;

namespace CYVIVO.Wpf.Senders.WxWorkSender
{
    class WxWorkSenderConfigViewConfig:WPFViewConfig<WxWorkSenderConfig>
    {
        protected override void ConfigView()
        {
            View.UseDefaultCommands();
        }

        protected override void ConfigListView()
        {
            View.Property(p => p.CorpId);

            // The secret uses a password editor instead of a plain one, and the details view
            // repeats this.
            View.Property(p => p.CorpSecret).UsePasswordEditor();

            View.Property(p => p.AgentId);
        }

        protected override void ConfigDetailsView()
        {
            View.Property(p => p.CorpId);

            View.Property(p => p.CorpSecret).UsePasswordEditor();

            View.Property(p => p.AgentId);
        }
    }
}
