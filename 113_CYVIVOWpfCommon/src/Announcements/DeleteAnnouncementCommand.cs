/*
 * A list delete command for announcements, enabled only while the current item and every selected
 * announcement are in the Edit state.
 */
using CYVIVO.Common.Announcements;
using CYVIVO.Wpf.Command;
using System.Linq;

namespace CYVIVO.Wpf.Common.Announcements
{
  [Command(
    ImageName = "DeleteEntity",
    Label = "删除",
    GroupType = CommandGroupType.Delete)]
  public class DeleteAnnouncementCommand : ListDeleteCommand
  {
    public override bool CanExecute(ListLogicalView view)
    {
      var annoucement = view.Current as Announcement;

      // A null selection, or a current item that is not an Announcement, also disables the
      // command.
      if (annoucement == null || view.SelectedEntities == null || (annoucement != null && annoucement.State != CYVIVO.Domain.State.Edit))
      {
        return false;
      }

      // Checking Current alone is not enough, because a multi-selection can include an
      // announcement in another state.
      if (view.SelectedEntities.OfType<Announcement>().Any(p => p.State != CYVIVO.Domain.State.Edit))
      {
        return false;
      }

      return true;
    }
  }
}
