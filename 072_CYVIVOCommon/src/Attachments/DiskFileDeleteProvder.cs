/*
 * Deletes an attachment file on local disk. It resolves filePath against the path.attachment base
 * folder, which has a built-in default, and refuses any result outside that folder.
 */
using CYVIVO.Documents;
using System;
using System.IO;

namespace CYVIVO.Common.Attachments
{
    public class DiskFileDeleteProvder : IFileDeleteProvider
    {
        public void DeleteFile(string fileName, string filePath)
        {
            var basePath = AppRuntime.Config.Get<string>("path.attachment", "C:/MES/Attachment");
            var fullPath = Path.GetFullPath(Path.Combine(basePath, filePath));
            if (!IsUnderBase(basePath, fullPath))
                throw new PlatformException("文件路径无效！");
            File.Delete(fullPath);
        }

        private static bool IsUnderBase(string basePath, string fullPath)
        {
            // The trailing separator makes the prefix test compare whole folder names. Without it,
            // a base of "/data/att" would also accept "/data/att2/x".
            var root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.Ordinal);
        }
    }
}
