/*
 * An upload command for attachment lists. It lets the user pick a local file and creates a new
 * Attachment through the view. It fills that attachment with the file's bytes, name, extension, a
 * readable size and a generated storage path, then puts it at the top of the list. It is enabled
 * whenever the view allows adding items.
 */
using Microsoft.Win32;
using CYVIVO.Common.Attachments;
using CYVIVO.Wpf.Command;
using System;
using System.IO;

namespace CYVIVO.Wpf.Common.Attachments
{
  [Command(
    ImageName = "Upload",
    Label = "上传",
    ToolTip = "上传",
    GroupType = CommandGroupType.CreateOrUpdate
    )]
  public class AddAttachmentCommand : ListViewCommand
  {
    public override bool CanExecute(ListLogicalView view)
    {
      return view.CanAddItem();
    }

    public override void Execute(ListLogicalView view)
    {
      OpenFileDialog openFilDialog = new OpenFileDialog();
      // ShowDialog returns bool?, so comparing it with true skips both a cancel (false) and null.
      if (openFilDialog.ShowDialog() == true)
      {
        var att = view.CreateNewItem() as Attachment;
        // The whole file is read into memory in one call.
        att.Content = File.ReadAllBytes(openFilDialog.FileName);
        att.FileName = Path.GetFileName(openFilDialog.FileName);
        att.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
        att.FileExtesion = Path.GetExtension(att.FileName);
        // FileExtesion is set from FileName after that name has been assigned, so the extension
        // comes from the bare file name.
        att.FileSize = FormatFileSize(att.Content.Length);
        att.FilePath = GenerateFilePath(att);
        // Inserting at index 0 puts the new attachment first in the list.
        view.Data.Insert(0, att);
      }
    }

    protected string GenerateFilePath(Attachment attachment)
    {
      var repo = CYVIVO.Domain.RepositoryFactory.Find(attachment.GetType());
      var entityType = repo.EntityMeta?.GetPropertyOrDefault<string>(CYVIVO.Common.Discriminator.DiscriminatorExtension.DiscriminatorProperty.Name);
      return $"{entityType}{ Path.AltDirectorySeparatorChar}{Guid.NewGuid().ToString("N")}{Path.AltDirectorySeparatorChar}{attachment.FileName}";
    }

    /// <summary>
    /// Picks the largest power-of-1024 unit that the size reaches and formats the value with two
    /// decimals. For example, 1536 gives 1.50 KB, 1048576 gives 1.00 MB and 500 gives 500 bytes.
    /// </summary>
    private string FormatFileSize(long fileSize)
    {
      if (fileSize >= 1024 * 1024 * 1024)
      {
        return string.Format("{0:########0.00} GB", ((Double)fileSize) / (1024 * 1024 * 1024));
      }
      else
      if (fileSize >= 1024 * 1024)
      {
        return string.Format("{0:####0.00} MB", ((Double)fileSize) / (1024 * 1024));
      }
      else
      if (fileSize >= 1024)
      {
        return string.Format("{0:####0.00} KB", ((Double)fileSize) / (1024));
      }
      else
      {
        return string.Format("{0} bytes", fileSize);
      }
    }

  }
}
