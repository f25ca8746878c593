/*
 * Uploads attachment bytes to the FTP server configured by the ftp.* settings, deriving the port
 * from the URL the same way as the download provider. Storage blocks on FtpStorage, which builds a
 * client, runs FtpStorageCore and disposes the client whether or not the upload succeeded.
 * FtpStorageCore logs in, switches to binary mode, creates and enters the target directory, then
 * writes the content under fileName there. Every failure reaches the caller as a PlatformException
 * whose message includes the inner message.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CoreFtp;
using CoreFtp.Enum;
using CYVIVO.Domain.Validation;
using CYVIVO.Documents;

namespace CYVIVO.Common.Attachments
{
    public class FtpFileStorageProvider : IFileStorageProvider
    {
        public FtpFileStorageProvider()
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

        public FtpFileStorageProvider(string url, string user, string password)
        {
            // Configured values win, and an argument fills a setting only when that setting is
            // null, empty or whitespace.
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
        /// 上传文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="content"></param>
        /// <param name="filePath"></param>
        public void Storage(string fileName, byte[] content, string filePath)
        {
            try
            {
                // Blocks until the upload finishes; any failure, including the
                // ValidationExceptions raised below, is rethrown as a PlatformException.
                Task.Run(() => FtpStorage(fileName, content, filePath)).Wait();
            }
            catch (Exception ex)
            {
                throw new PlatformException("文件上传失败！" + ex.Message);
            }
        }

        /// <summary>
        /// FTP文件服务器
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="content"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private async Task FtpStorage(string fileName, byte[] content, string filePath)
        {
            var port = 21;
            // A failed parse, including a null Port, leaves 0 in port, so it is reset to the
            // default of 21.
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

            var ftpClient = new FtpClient(ftpClientConfiguration);
            try
            {
                await FtpStorageCore(ftpClient, ftpClientConfiguration, fileName, content, filePath);
            }
            finally
            {
                // Disposing in finally releases the connection even when login, directory creation
                // or the write throws.
                ftpClient?.Dispose();
                ftpClient = null;
            }
        }

        private async Task FtpStorageCore(FtpClient ftpClient, FtpClientConfiguration ftpClientConfiguration, string fileName, byte[] content, string filePath)
        {
            // Login should be the first usage of FtpClient's methods
            try
            {
                await ftpClient.LoginAsync();
            }
            catch (Exception ex)
            {
                // The log records host, port and user name, but not the password.
                AppRuntime.Logger.Error("FTP连接失败，请检查ftp地址、用户名、密码等配置！" + System.Text.Json.JsonSerializer.Serialize(new { ftpClientConfiguration.Host, ftpClientConfiguration.Port, ftpClientConfiguration.Username }), ex);
                throw new ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！错误：{0}".L10nFormat(ex.Message));
            }

            await ftpClient.SetTransferMode(FtpTransferMode.Binary);

            try
            {
                // The directory is created before every upload, and a failure here aborts the
                // upload with the same permission message as a failed directory change.
                await ftpClient.CreateDirectoryAsync(filePath);
                await ftpClient.ChangeWorkingDirectoryAsync(filePath);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("创建目录失败！请检查服务器目录权限！" + filePath, ex);
                throw new ValidationException("创建目录失败！请检查服务器目录权限！");
            }

            // The stream is opened in filePath, the working directory set just above, and is
            // disposed before the client is.
            using (Stream writeStream = await ftpClient.OpenFileWriteStreamAsync(fileName))
            {
                await writeStream.WriteAsync(content, 0, content.Length);
            }
        }
    }
}
