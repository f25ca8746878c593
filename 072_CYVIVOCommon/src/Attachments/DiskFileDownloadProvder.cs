/*
 * Reads attachment files from a local base folder and returns their bytes. The base comes from
 * path.attachment. The second constructor uses its argument only when that setting is blank.
 * GetDownloadPath returns client.attachmentDownloadUrl, or an empty string if it is not set.
 */
using CYVIVO.Documents;
using System;
using System.IO;

namespace CYVIVO.Common.Attachments
{
    public class DiskFileDownloadProvder : IFileDownloadProvder
    {
        public DiskFileDownloadProvder()
        {
            Path = AppRuntime.Config.Get<string>("path.attachment", null);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path">基础路径 选填</param>

        public DiskFileDownloadProvder(string path)
        {
            // A configured value takes priority over the argument. The argument is only a
            // fallback.
            Path = AppRuntime.Config.Get<string>("path.attachment", null);
            if(Path.IsNullOrWhiteSpace())
            {
                Path = path;
            }
        }

        public string Path { get; set; }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath">地址</param>
        /// <param name="fileName">名称</param>
        /// <returns>文件byte数组</returns>
        public byte[] Download(string filePath, string fileName)
        {
            if (Path.IsNullOrWhiteSpace())
                throw new PlatformException("文件上传地址【path.attachment】未配置，请检查配置文件！");
            if (filePath.IsNullOrWhiteSpace())
                throw new PlatformException("文件路径和文件名不能为空！");
            try
            {
                // The path is joined with "/" and then normalized. An input such as "../x"
                // resolves outside the base and is rejected by the check below.
                var fullPath = System.IO.Path.GetFullPath(Path + "/" + filePath);
                if (!IsUnderBase(Path, fullPath))
                    throw new PlatformException("文件路径无效！");
                var fileStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                var bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                fileStream.Close();
                return bytes;
            }
            catch (Exception e)
            {
                // Every failure inside the try is rewrapped with the download-failed prefix and
                // the original message, including the invalid-path exception thrown above.
                throw new PlatformException("文件下载失败！" + e.Message);
            }
        }

        /// <summary>
        /// 获取下载地址
        /// </summary>
        /// <returns>下载地址</returns>
        public string GetDownloadPath()
        {
            return AppRuntime.Config.Get<string>("client.attachmentDownloadUrl", "");
        }

        private static bool IsUnderBase(string basePath, string fullPath)
        {
            var root = System.IO.Path.GetFullPath(basePath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(fullPath).StartsWith(root, StringComparison.Ordinal);
        }
    }
}
