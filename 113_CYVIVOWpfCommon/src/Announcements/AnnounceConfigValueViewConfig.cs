/*
 * Configures the list, details and selection views of AnnounceConfigValue in the same way: each
 * shows Group, Company and AnnouncementTime in that call order. No query view hook is overridden
 * here.
 */
using CYVIVO.Common.Announcements;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Announcements
{
  internal class AnnounceConfigValueViewConfig : WPFViewConfig<AnnounceConfigValue>
  {
    protected override void ConfigListView()
    {
      View.Property(p => p.Group);
      View.Property(p => p.Company);
      View.Property(p => p.AnnouncementTime);
    }

    protected override void ConfigDetailsView()
    {
      View.Property(p => p.Group);
      View.Property(p => p.Company);
      View.Property(p => p.AnnouncementTime);
    }

    protected override void ConfigSelectionView()
    {
      View.Property(p => p.Group);
      View.Property(p => p.Company);
      View.Property(p => p.AnnouncementTime);
    }
  }
}
