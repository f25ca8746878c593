using System;

namespace CYVIVO.Documents
{
    /// <summary>
    /// 文件存储（附件、模板等文件写入磁盘、FTP 等存储位置）
    /// </summary>
    public interface IFileStorageProvider
    {
        /// <summary>
        /// 把内容存为 <paramref name="filePath"/> 下的文件 <paramref name="fileName"/>
        /// </summary>
        void Storage(string fileName, byte[] content, string filePath);
    }

    /// <summary>
    /// 文件下载（从存储位置读取文件）
    /// </summary>
    public interface IFileDownloadProvder
    {
        /// <summary>
        /// 读取 <paramref name="filePath"/> 下的文件 <paramref name="fileName"/> 的内容
        /// </summary>
        byte[] Download(string filePath, string fileName);

        /// <summary>
        /// 下载的根路径
        /// </summary>
        string GetDownloadPath();
    }

    /// <summary>
    /// 文件删除（从存储位置删除文件）
    /// </summary>
    public interface IFileDeleteProvider
    {
        /// <summary>
        /// 删除 <paramref name="filePath"/> 处的文件 <paramref name="fileName"/>
        /// </summary>
        void DeleteFile(string fileName, string filePath);
    }
}
