/*
 * Deletes a file on an FTP server for callers that expect a synchronous call. It reads the host,
 * user name and password from configuration and takes the port from ftp.path, with 21 as the
 * default. It logs in, changes to the file's directory and deletes the file by name. Login
 * failures and delete failures are each turned into ValidationExceptions with different messages.
 */
using CoreFtp;
using CYVIVO.Documents;
using System.Threading.Tasks;

namespace CYVIVO.Common.Attachments
{
    public class FtpFileDeleteProvder : IFileDeleteProvider
    {
        public void DeleteFile(string fileName, string filePath)
        {
            // Runs the async routine on the thread pool and blocks until it ends. Because Wait is
            // used, any exception reaches the caller wrapped in an AggregateException.
            Task.Run(() => FtpDeleteFile(fileName, filePath)).Wait();
        }

        private async Task FtpDeleteFile(string fileName, string filePath)
        {
            var ftpPath = AppRuntime.Config.Get<string>("ftp.path", null);
            var userName = AppRuntime.Config.Get<string>("ftp.userName", null);
            var passWord = AppRuntime.Config.Get<string>("ftp.password", null);
            var portStr = string.Empty;
            if (!ftpPath.IsNullOrEmpty())
            {
                if (ftpPath?.Split(':') is string[] splitArray && splitArray.Length == 3)
                {
                    //截取端口号，然后再去掉缓存符号：\\和/
                    portStr = ftpPath.Split(':')[2].Replace("\\", "").Replace("/", "");
                }
            }
            //let us try to convert it to digit
            var isNum = int.TryParse(portStr, out var portNum);
            //convert fail
            if (!isNum)
                portNum = 21; //use default port 
            using (var ftpClient = new FtpClient(
                new FtpClientConfiguration
                {
                    Host = ftpPath,
                    Username = userName,
                    Password = passWord,
                    Port = portNum,
                }))
            {
                // Removing the file name from the stored path leaves its directory. For example,
                // "Order/abc/a.pdf" with "a.pdf" gives "Order/abc/".
                var remoteFile = filePath.Replace(fileName, "");
                try
                {
                    await ftpClient.LoginAsync();
                }
                catch (System.Exception ex)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！错误：{0}".L10nFormat(ex.Message));
                }

                try
                {
                    // Changing directory and then deleting by name share one catch, so a missing
                    // folder and a missing file produce the same message.
                    await ftpClient.ChangeWorkingDirectoryAsync(remoteFile);
                    await ftpClient.DeleteFileAsync(fileName);
                }
                catch (System.Exception ex)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("文件删除失败，服务器文件夹无权限或者该文件已不存在：{0}  \r\n错误：{1}".L10nFormat(filePath, ex.Message));
                }
            }
        }
    }
}
