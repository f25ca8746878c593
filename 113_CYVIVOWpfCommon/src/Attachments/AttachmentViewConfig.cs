/*
 * Lays out attachment lists. In the Readonly view group only the open-file command is offered. In
 * any other group the list is edited inline with upload, list delete and open-file commands. The
 * four file properties are shown in all layouts, and the selection view lists the same four.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Attachments
{
  public class AttachmentViewConfig : WPFViewConfig<Attachment>
  {
    protected override void ConfigView()
    {
      if (ViewGroup == "Readonly")//只读视图去除编辑图标
      {
        View.UseCommands(typeof(FtpDownloadCommand));
      }
      else
      {
        View.InlineEdit();
        View.UseCommands(typeof(AddAttachmentCommand), WPFCommandNames.ListDelete, typeof(FtpDownloadCommand));
      }
      using (View.OrderProperties(1))
      {
        View.Property(p => p.FileName).Show(ShowInWhere.AllLayout);
        View.Property(p => p.FilePath).Show(ShowInWhere.AllLayout);
        View.Property(p => p.FileExtesion).Show(ShowInWhere.AllLayout);
        View.Property(p => p.FileSize).Show(ShowInWhere.AllLayout);
      }
    }

    protected override void ConfigSelectionView()
    {
      View.Property(p => p.FileName);
      View.Property(p => p.FilePath);
      View.Property(p => p.FileExtesion);
      View.Property(p => p.FileSize);
    }
  }
}
