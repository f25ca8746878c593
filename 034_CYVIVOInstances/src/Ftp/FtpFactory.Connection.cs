/*
 * Hands out one logged-in FTP client per factory and reuses it while it stays connected. A static
 * semaphore lets only one caller at a time check or replace the client. Connection failures are
 * logged and rethrown as a validation error.
 */
using System;
using System.Threading.Tasks;
using CYVIVO.Common.Attachments;
using CoreFtp;
using CYVIVO.Domain.Validation;

using System.Threading;

namespace CYVIVO.Instances.Ftp
{
    public partial class FtpFactory: IDisposable
    {
        IFtpClient ftpClient;
        /// <summary>
        /// Static, so its single permit is shared by every FtpFactory instance, not just this one.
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
                // A disconnected client is not reused; it is replaced by a new one that logs in
                // again.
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
                // Only host, port and username are logged, so the password stays out of the log.
                AppRuntime.Logger.Error("FTP连接失败，请检查ftp地址、用户名、密码等配置！" + System.Text.Json.JsonSerializer.Serialize(new { Host = ftpClientConfiguration?.Host, Port = ftpClientConfiguration?.Port, Username = ftpClientConfiguration?.Username }), ex);
                throw new ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！");
            }
            finally
            {
                // Released in finally so a failed login does not leave later callers waiting
                // forever.
                semaphore.Release();
            }

        }
        public void Dispose()
        {
            ftpClient?.LoginAsync().GetAwaiter();
            ftpClient?.Dispose();
        }
    }
}
