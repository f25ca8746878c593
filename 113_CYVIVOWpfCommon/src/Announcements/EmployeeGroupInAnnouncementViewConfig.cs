/*
 * Configures the list, details and selection views of EmployeeGroupInAnnouncement identically.
 * Each uses form editing with a lookup command and a list delete command, and shows only
 * EmployeeGroup.
 */
using CYVIVO.Common.Announcements;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Announcements
{
  internal class EmployeeGroupInAnnouncementViewConfig : WPFViewConfig<EmployeeGroupInAnnouncement>
  {
    protected override void ConfigListView()
    {
      // UseCommands is chained on the value that FormEdit returns, adding the lookup command first
      // and the delete command second.
      View.FormEdit().UseCommands(typeof(CYVIVO.Wpf.Command.LookupCommand)).UseCommands(typeof(CYVIVO.Wpf.Command.ListDeleteCommand));
      View.Property(p => p.EmployeeGroup);
    }

    protected override void ConfigDetailsView()
    {
      View.FormEdit().UseCommands(typeof(CYVIVO.Wpf.Command.LookupCommand)).UseCommands(typeof(CYVIVO.Wpf.Command.ListDeleteCommand));
      View.Property(p => p.EmployeeGroup);
    }

    protected override void ConfigSelectionView()
    {
      View.FormEdit().UseCommands(typeof(CYVIVO.Wpf.Command.LookupCommand)).UseCommands(typeof(CYVIVO.Wpf.Command.ListDeleteCommand));
      View.Property(p => p.EmployeeGroup);
    }
  }
}
