/*
 * An open-file command that fetches the current attachment's bytes through
 * AttachmentController.FileDownload. It writes them to a new timestamped temp folder under the
 * attachment's FileName and then opens the file. Its enable rule matches DownloadCommand: a
 * selection must exist, and the current Attachment must not be New and must have a FilePath.
 */
using System;
using System.Diagnostics;
using System.IO;
using CYVIVO.Wpf.Command;
using CYVIVO.Common.Attachments;

namespace CYVIVO.Wpf.Common.Attachments
{
  //打开文件
  [Command(
    ImageName = "OpenFile",
    Label = "打开文件",
    ToolTip = "打开文件",
    GroupType = CommandGroupType.CreateOrUpdate
    )]
  public class FtpDownloadCommand : ListViewCommand
  {
    public override bool CanExecute(ListLogicalView view)
    {
      if (view.SelectedEntities.Count == 0) return false;
      var att = (view.Current as Attachment);
      return att != null && att.PersistenceStatus != CYVIVO.Domain.PersistenceStatus.New && att.FilePath.IsNotEmpty();
    }

    public override void Execute(ListLogicalView view)
    {
      var att = (view.Current as Attachment);
      if (att != null)
      {

        byte[] bytes = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(att.FilePath, att.FileName);
        // Path.GetFileName removes any folder part from FileName, so the file lands directly in
        // the new folder.
        string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmssfff"))).FullName, Path.GetFileName(att.FileName));

        FileStream fs = null;
        fs = new FileStream(path, System.IO.FileMode.OpenOrCreate);
        fs.Write(bytes, 0, bytes.Length);
        if (fs != null)
        {
          fs.Close();
        }
        // The stream is closed before Process.Start, so the written bytes are flushed when the
        // file is opened.
        Process.Start(path);
      }
    }
  }
}
