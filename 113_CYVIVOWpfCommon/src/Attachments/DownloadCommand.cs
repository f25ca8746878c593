/*
 * An open-file command that downloads the current attachment over HTTP, from the base address in
 * client.attachmentDownloadUrl, into a new temp folder and opens it. It is enabled only when
 * something is selected and the current Attachment is not New and has a FilePath.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Wpf.Command;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace CYVIVO.Wpf.Common.Attachments
{
  //打开文件
  [Command(
    ImageName = "OpenFile",
    Label = "打开文件",
    ToolTip = "打开文件",
    GroupType = CommandGroupType.CreateOrUpdate
    )]
  public class DownloadCommand : ListViewCommand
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
        var downloadUrl = AppRuntime.Config.Get("client.attachmentDownloadUrl");
        OpenFile(downloadUrl, att.FilePath);
      }
    }

    /// <summary>
    /// This method is static so it works with any base address. When fileName is empty, it defaults
    /// to the last segment of filePath.
    /// </summary>
    public static void OpenFile(string baseAddress, string filePath, string fileName = null)
    {
      if (filePath.IsNullOrEmpty())
      {
        throw new ArgumentNullException("filePath");
      }

      if (fileName.IsNullOrEmpty())
      {
        fileName = (new FileInfo(filePath)).Name;
      }
      // Each call creates a folder named after the current time down to milliseconds, so repeated
      // downloads of the same file name do not collide.
      string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmssfff"))).FullName, Path.GetFileName(fileName));
      // WebClient resolves filePath against BaseAddress. Without a trailing slash, the last
      // segment of the base would be replaced; with the slash, base …/files and path a/b.txt
      // request …/files/a/b.txt.
      if (!baseAddress.EndsWith("\\") && !baseAddress.EndsWith("/"))
      {
        baseAddress += "/";
      }
      try
      {
        var webClient = new WebClient();
        webClient.BaseAddress = baseAddress;
        webClient.DownloadFile(filePath, file);
      }
      catch (Exception e)
      {
        // Any download error is rethrown as FileNotFoundException. Its message carries the base
        // address, the file path and the original exception text.
        throw new FileNotFoundException("文件下载失败。{0}{1}。".FormatArgs(baseAddress, filePath) + e);
      }

      // Process.Start on a file path opens the file with the program associated with its
      // extension.
      Process.Start(file);
    }
  }
}
