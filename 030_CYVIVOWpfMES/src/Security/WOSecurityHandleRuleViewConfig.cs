/*
 * Configures the views of handle rules and of their search criteria. The query and criteria views
 * show code and name. The list and selection views also show prefix, suffix and length, and only
 * the list view adds the default commands.
 */
using CYVIVO;
using CYVIVO.MES.Securitys;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.Security
{
    public class WOSecurityHandleRuleVewConfig : WPFViewConfig<WOSecurityHandleRule>
    {
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }

        protected override void ConfigListView()
        {
            // Default commands appear only in the list view; the selection view has none.
            this.View.UseDefaultCommands();
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Prefix);
            this.View.Property(p => p.Suffix);
            this.View.Property(p => p.Length);
        }

        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Prefix);
            this.View.Property(p => p.Suffix);
            this.View.Property(p => p.Length);
        }
    }

    public class WOSecurityHandleRuleCriteriaViewConfig : WPFViewConfig<WOSecurityHandleRuleCriteria>
    {
        protected override void ConfigView()
        {
            this.View.Property(p => p.Code).Show();
            this.View.Property(p => p.Name).Show();
        }
    }
}
