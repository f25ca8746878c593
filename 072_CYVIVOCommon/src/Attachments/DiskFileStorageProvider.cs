/*
 * Writes attachment bytes under a local base folder taken from path.attachment, or from the
 * constructor argument when that setting is blank. It checks that the target stays inside the base
 * before creating directories and writing the file.
 */
using CYVIVO.Documents;
using System;
using System.IO;

namespace CYVIVO.Common.Attachments
{
    public class DiskFileStorageProvider : IFileStorageProvider
    {
        public DiskFileStorageProvider()
        {
            Path = AppRuntime.Config.Get<string>("path.attachment", null);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path">基础路径 选填</param>
        public DiskFileStorageProvider(string path)
        {
            Path = AppRuntime.Config.Get<string>("path.attachment", null);
            if (Path.IsNullOrWhiteSpace())
            {
                Path = path;
            }
        }
        public string Path { get; set; }
        public void Storage(string fileName, byte[] content, string filePath)
        {
            if (Path.IsNullOrWhiteSpace())
                throw new PlatformException("文件上传地址【path.attachment】未配置，请检查配置文件！");
            if (filePath.IsNullOrWhiteSpace())
                throw new PlatformException("文件路径和文件名不能为空！");
            var dirPath = System.IO.Path.Combine(Path, filePath);
            // Both the directory and the final file path are checked. A fileName containing ".."
            // therefore cannot escape the base even when the directory itself is valid.
            if (!IsUnderBase(Path, dirPath) || !IsUnderBase(Path, dirPath + "/" + fileName))
                throw new PlatformException("文件路径无效！");
            // CreateDirectory creates any missing parent folders and does nothing if the folder
            // exists. WriteAllBytes replaces an existing file of the same name.
            Directory.CreateDirectory(dirPath);
            File.WriteAllBytes(dirPath + "/" + fileName, content);
        }

        private static bool IsUnderBase(string basePath, string fullPath)
        {
            var root = System.IO.Path.GetFullPath(basePath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(fullPath).StartsWith(root, StringComparison.Ordinal);
        }
    }
}
