/*
 * Gives EmployeeInAnnouncement a form-edited list view with lookup and list delete commands and
 * the single property Employee.
 */
using CYVIVO.Common.Announcements;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Announcements
{
  internal class EmployeeInAnnouncementViewConfig : WPFViewConfig<EmployeeInAnnouncement>
  {
    protected override void ConfigListView()
    {
      View.FormEdit().UseCommands(typeof(LookupCommand)).UseCommands(typeof(ListDeleteCommand));
      View.Property(p => p.Employee);
    }
  }
}
