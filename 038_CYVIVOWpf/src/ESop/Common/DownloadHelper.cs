/*
 * Downloads one file from attachment storage by its path and writes it into a local directory
 * under the same file name.
 */
using System.IO;
using CYVIVO.Common.Attachments;

namespace CYVIVO.Wpf.ESOP.Common
{
    /// <summary>
    /// ESop 文件的下载
    /// </summary>
    public static class DownloadHelper
    {
        /// <summary>
        /// 把附件存储中 <paramref name="filePath"/> 的文件下载到本地目录 <paramref name="localDir"/>（文件名不变）
        /// </summary>
        public static void FileDownload(string filePath, string localDir)
        {
            var fileName = Path.GetFileName(filePath);
            var bytes = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(filePath, fileName);
            // Does nothing if the directory exists. WriteAllBytes overwrites any existing file.
            Directory.CreateDirectory(localDir);
            File.WriteAllBytes(Path.Combine(localDir, fileName), bytes);
        }
    }
}
