/*
 * Sets the query view of Announcement to six fields: subject, content, state, and the publish,
 * begin and end dates.
 */
using CYVIVO.Common.Announcements;

namespace CYVIVO.Wpf.Common.Announcements
{
  internal class AnnouncementViewConfig : WPFViewConfig<Announcement>
  {
    protected override void ConfigQueryView()
    {
      View.Property(p => p.Subject);
      View.Property(p => p.Content);
      View.Property(p => p.State);
      View.Property(p => p.PublishDate);
      View.Property(p => p.BeginDate);
      View.Property(p => p.EndDate);
    }
  }
}
