/*
 * Computes an MD5 digest of a file's contents by streaming it, returning hyphen-separated
 * uppercase hex pairs as BitConverter.ToString produces.
 */
using System;
using System.IO;

namespace CYVIVO.Common.Utils
{
    /// <summary>
    /// 文件的帮助方法
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 文件内容的 MD5 摘要（格式同 CryptographyHelper.MD5：以“-”分隔的大写十六进制）
        /// </summary>
        public static string ComputeHash(FileInfo file)
        {
            // The file stream and hash object are disposed on return; OpenRead throws if the file
            // does not exist.
            using (var stream = file.OpenRead())
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(stream));
        }
    }
}
