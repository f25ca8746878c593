/*
 * Downloads attachment bytes from the FTP server named by the ftp.path, ftp.userName and
 * ftp.password settings. Download runs the async FtpDownload to completion under a static lock,
 * then reads and deletes the local copy. Failed logins, missing directories and missing files
 * become ValidationExceptions carrying the server's message. GetDownloadPath returns the
 * configured client download URL.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CoreFtp;
using CoreFtp.Enum;
using CYVIVO.Documents;

namespace CYVIVO.Common.Attachments
{
    /// <summary>
    /// Fetches a file over FTP by first copying it to a local file named by the last part of
    /// fileName, in the process working directory, then reading it into memory.
    /// </summary>
    public class FtpFileDownloadProvder : IFileDownloadProvder
    {
        public FtpFileDownloadProvder()
        {
            Url = AppRuntime.Config.Get<string>("ftp.path");
            User = AppRuntime.Config.Get<string>("ftp.userName");
            Password = AppRuntime.Config.Get<string>("ftp.password");
            if (!Url.IsNullOrEmpty())
            {
                if (Url?.Split(':')?.Length == 3)
                {
                    Port = Url.Split(':')[2].Replace("\\", "").Replace("/", "");
                }
            }
        }

        /// <summary>
        /// Configured values take precedence; each argument is used only when its setting is null,
        /// empty or whitespace.
        /// </summary>
        public FtpFileDownloadProvder(string url, string user, string password)
        {
            Url = AppRuntime.Config.Get<string>("ftp.path");
            User = AppRuntime.Config.Get<string>("ftp.userName");
            Password = AppRuntime.Config.Get<string>("ftp.password");

            if (Url.IsNullOrWhiteSpace())
                Url = url;
            if (User.IsNullOrWhiteSpace())
                User = user;
            if (Password.IsNullOrWhiteSpace())
                Password = password;
            if (!Url.IsNullOrEmpty())
            {
                if (Url?.Split(':')?.Length == 3)
                {
                    Port = Url.Split(':')[2].Replace("\\", "").Replace("/", "");
                }
            }
        }


        /// <summary>
        /// URL
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 端口号
        /// </summary>
        public string Port { get; set; }



        /// <summary>
        /// The lock is static, so downloads are serialised across all instances in the process. The
        /// local file is keyed only by name, so two concurrent downloads of the same name would
        /// otherwise overwrite each other.
        /// </summary>
        private static readonly object DownloadLock = new object();

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public byte[] Download(string filePath, string fileName)
        {
            lock (DownloadLock)
            {
            try
            {
                // Blocks the caller until the async download finishes; a failure inside it
                // surfaces wrapped in an AggregateException.
                Task.Run(() => FtpDownload(filePath, fileName)).Wait();
                // This is the same path FtpDownload wrote to: the last segment of fileName,
                // relative to the current working directory.
                var downPath = Path.GetFileName(fileName);
                var fileInfo = new FileInfo(downPath);
                byte[] bs;
                using (FileStream fulestream = fileInfo.Open(FileMode.Open, FileAccess.Read))
                {
                    bs = new byte[fulestream.Length];
                    fulestream.Read(bs, 0, bs.Length);
                }
                // The local copy is deleted only on success. A failed read leaves it behind, and
                // the next FtpDownload for that name deletes it before writing.
                File.Delete(downPath);
                return bs;
            }
            catch (Exception ex)
            {
                throw ex;

            }
            }
        }

        /// <summary>
        /// FTP下载
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        private async Task FtpDownload(string filePath, string fileName)
        {
            var port = 21;
            // int.TryParse sets port to 0 when parsing fails, so it is reset to 21, which also
            // covers a null Port.
            if (!int.TryParse(Port, out port))
            {
                port = 21;
            }

            var ftpClientConfiguration = new FtpClientConfiguration
            {
                Host = Url,
                Username = User,
                Password = Password,
                Port = port
            };

            using (FtpClient ftpClient = new FtpClient(ftpClientConfiguration))
            {
                var downPath = Path.GetFileName(fileName);
                // Removing a stale copy first matters because the write below opens with
                // OpenOrCreate, which does not truncate leftover content longer than the new file.
                if (File.Exists(downPath))
                {
                    File.Delete(downPath);
                }

                // The remote directory is filePath with every occurrence of fileName removed. For
                // example, "/docs/a.pdf" with "a.pdf" gives "/docs/".
                var url = filePath.Replace(fileName, "");
                var fileInfo = new FileInfo(downPath);

                // Login should be the first usage of FtpClient's methods
                try
                {
                    await ftpClient.LoginAsync();
                }
                catch (Exception ex)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！错误：{0}".L10nFormat(ex.Message));
                }

                // A login call that returns without error is still rejected if the client reports
                // it is not connected.
                if (!ftpClient.IsConnected)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！");
                }

                // Binary mode transfers the bytes unchanged, with no line-ending conversion.
                await ftpClient.SetTransferMode(FtpTransferMode.Binary);
                
                try
                {
                    await ftpClient.ChangeWorkingDirectoryAsync(url);
                }
                catch (Exception ex)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("文件下载失败，服务器不存在该文件路径：{0} \r\n错误：{1}".L10nFormat(url,ex.Message));
                }
                try
                {
                    using (Stream ftpReadStream = await ftpClient.OpenFileReadStreamAsync(fileName))
                    {
                        using (var fileWriteStream = fileInfo.Open(FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            await ftpReadStream.CopyToAsync(fileWriteStream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("文件下载失败，服务器不存在该文件：{0}\r\n错误：{1}".L10nFormat(filePath,ex.Message));
                }
            }
        }

        /// <summary>
        /// 附件下载路径
        /// </summary>
        /// <returns></returns>
        public string GetDownloadPath()
        {
            // Returns an empty string when client.attachmentDownloadUrl is not configured.
            return AppRuntime.Config.Get("client.attachmentDownloadUrl", "");
        }
    }

}
