/*
 * Uploads a byte array as a file to an FTP server, using the host, user, password and port
 * settings inherited from the base provider. FtpStorage logs in, switches to binary transfer,
 * creates the target directory and enters it, then writes the bytes to the named file there. Login
 * and directory failures become ValidationException with a user-facing message, and every failure
 * is also logged with file name and path, then rethrown.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain.Validation;
using CoreFtp;
using CoreFtp.Enum;
using System;
using System.Threading.Tasks;

namespace CYVIVO.WMS.Receipt.FinReceipt
{
    /// <summary>
    ///  用于FTP文件存储的自定义文件存储器
    /// 继承自SIE.Common.Attachments.FtpFileStorageProvider
    /// 主要功能：将文件上传到FTP服务器的指定目录
    /// </summary>
    public class CustomFileStorageProvider : FtpFileStorageProvider
    {
        /// <summary>
        /// FTP 存储方法
        /// </summary>
        public async Task FtpStorage(string fileName, byte[] content, string filePath)
        {
            try
            {
                int port = 21;
                // TryParse sets port to 0 when Port is not a number, such as "abc", so it has to
                // be set back to 21 here.
                if (!int.TryParse(Port, out port))
                {
                    port = 21;
                }

                FtpClientConfiguration config = new FtpClientConfiguration()
                {
                    Host = Url,
                    Username = User,
                    Password = Password,
                    Port = port
                };

                var ftpClient = new FtpClient(config);
                try
                {
                    await ftpClient.LoginAsync();
                }
                catch (Exception ex)
                {

                    // Logs host, username and port but leaves the password out.
                    AppRuntime.Logger.Error("FTP连接失败，请检查ftp地址、用户名、密码等配置！" + System.Text.Json.JsonSerializer.Serialize(new { config.Host, config.Username, config.Port }), ex);
                    throw new ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！");
                }
                // Binary mode sends the bytes unchanged, with no line-ending conversion.
                await ftpClient.SetTransferMode(FtpTransferMode.Binary);
                
                try
                {
                    await ftpClient.CreateDirectoryAsync(filePath);
                    await ftpClient.ChangeWorkingDirectoryAsync(filePath);
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("创建目录失败！请检查服务器目录权限！" + filePath, ex);
                    throw new ValidationException("创建目录失败！请检查服务器目录权限！");
                }
                // The file name is resolved against the working directory set to filePath above.
                using (var writeStream = await ftpClient.OpenFileWriteStreamAsync(fileName))
                {
                    await writeStream.WriteAsync(content, 0, content.Length);
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"FTP上传文件失败！文件名：{fileName}，路径：{filePath}", ex);
                throw;
            }
        }

    }
}
