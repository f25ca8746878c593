using System;
using System.Threading.Tasks;
using CYVIVO.Common.Attachments;
using CoreFtp;
using CYVIVO.Domain.Validation;

using System.Threading;

namespace CYVIVO.Instances.Ftp
{
    /// <summary>
    /// Holds one FTP client per instance, reused while it stays connected and replaced once the
    /// connection drops.
    /// </summary>
    public partial class FtpFactory: IDisposable
    {
        IFtpClient ftpClient;
        /// <summary>
        /// Static, so the connect-or-reuse check is serialized across every instance, not just this
        /// one.
        /// </summary>
        static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// 获取FTP客户端
        /// </summary>
        /// <returns></returns>
        private async Task<IFtpClient> GetFtpClient(FtpClientConfiguration ftpClientConfiguration)
        {

            await semaphore.WaitAsync();
            try
            {
                // Reuse only a live connection; a dropped one is replaced with a freshly logged-in
                // client.
                if (ftpClient is not null && ftpClient.IsConnected)
                {
                    return ftpClient;
                }
                ftpClient = new FtpClient(ftpClientConfiguration);
                await ftpClient.LoginAsync();

                return ftpClient;
            }
            catch(Exception ex)
            {
                // Only host, port and user name go to the log; the password is left out of the
                // serialized object.
                AppRuntime.Logger.Error("FTP连接失败，请检查ftp地址、用户名、密码等配置！" + System.Text.Json.JsonSerializer.Serialize(new { Host = ftpClientConfiguration?.Host, Port = ftpClientConfiguration?.Port, Username = ftpClientConfiguration?.Username }), ex);
                throw new ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！");
            }
            finally
            {
                // Released in finally so a failed login cannot leave the semaphore held and block
                // later callers.
                semaphore.Release();
            }

        }
        public async Task FtpStorageAsync(string fileName, byte[] content, string filePath)
        {
            try
            {
                FtpFileStorageProvider ftpFileStorageProvider = new FtpFileStorageProvider();
                // A missing or non-numeric configured port falls back to 21, the standard FTP
                // control port.
                if (!int.TryParse(ftpFileStorageProvider.Port, out int port))
                {
                    port = 21;
                }
              

                //调用FTP类
                var ftpClient = await GetFtpClient(new FtpClientConfiguration
                {
                    Host = ftpFileStorageProvider.Url,
                    Username = ftpFileStorageProvider.User,
                    Password = ftpFileStorageProvider.Password,
                    Port = port
                });

                //FTP文件传输模式，二进制
                await ftpClient.SetTransferMode(CoreFtp.Enum.FtpTransferMode.Binary);

               
                try
                {
                    // The directory is created before changing into it so the upload lands in
                    // filePath; a failure in either step is reported as a directory error.
                    await ftpClient.CreateDirectoryAsync(filePath);
                    await ftpClient.ChangeWorkingDirectoryAsync(filePath);
                }
                catch(Exception ex)
                {
                    AppRuntime.Logger.Error("创建目录失败！请检查服务器目录权限！" + filePath,ex);
                    throw new ValidationException("创建目录失败！请检查服务器目录权限！");
                }
                //上传文件
                using var writeStream = await ftpClient.OpenFileWriteStreamAsync(fileName);
                // Writes the whole array in one call; an empty array creates an empty remote file.
                await writeStream.WriteAsync(content, 0, content.Length);

            }
            catch (Exception ex)
            {
                // On any failure the client is disposed so the next upload reconnects, and the
                // error is logged rather than rethrown, so callers get no exception.
                Dispose();
                AppRuntime.Logger.Error("FTP上传文件失败！文件名：" + fileName + "，路径：" + filePath, ex);
            }
        }

        public void Dispose()
        {
            ftpClient?.LoginAsync().GetAwaiter();
            ftpClient?.Dispose();
        }
    }
}
