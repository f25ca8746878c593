/*
 * Builds an FTP client configuration from the file storage provider settings and uploads byte
 * arrays through the shared connection pool. If a reused idle connection fails, it retries once on
 * a freshly logged-in connection; any failure is logged and reported as false instead of thrown.
 */
using CoreFtp;
using CoreFtp.Enum;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain.Validation;
using System;
using System.Threading.Tasks;

namespace CYVIVO.Instances.Ftp
{
  public partial class FtpFactory
  {
    //基于配置构建 FtpClientConfiguration，由连接池按其 host/port/user/pwd 区分连接身份
    private readonly FtpClientConfiguration configuration;

    public FtpFactory()
    {
      var ftpConfig = new FtpFileStorageProvider();
      //端口非法时回落到 FTP 标准端口 21
      if (!int.TryParse(ftpConfig.Port, out var port))
        port = 21;

      configuration = new FtpClientConfiguration
      {
        Host = ftpConfig.Url,
        Username = ftpConfig.User,
        Password = ftpConfig.Password,
        Port = port,
        TimeoutSeconds = AppRuntime.Config.Get("ftp.timeoutSeconds", 120)
      };
    }

    /// <summary>
    /// 上传/覆盖 FTP 文件
    /// </summary>
    /// <param name="fileName">FTP文件名称</param>
    /// <param name="content">字节数组</param>
    /// <param name="filePath">FTP文件路径</param>
    /// <returns>上传是否成功</returns>
    public async Task<bool> FtpStorageAsync(string fileName, byte[] content, string filePath)
    {
      try
      {
        var pool = FtpConnectionPool.GetOrCreate(configuration);
        //最多两次：复用的空闲连接失败时强制新建连接重试一次
        for (var attempt = 0; attempt < 2; attempt++)
        {
          // Attempt 0 may reuse an idle connection, while attempt 1 forces a new login.
          var connection = await pool.RentAsync(forceNew: attempt > 0);
          bool healthy = true;//连接是否健康，出异常则给出的连接标记为不可用，后交由连接池释放
          try
          {
            await UploadAsync(connection.Client, fileName, content, filePath);
            return true;
          }
          catch (ValidationException)
          {
            //配置/校验类异常无需重试，直接抛出
            throw;
          }
          catch (Exception)
          {
            healthy = false;
            // Example: a reused connection fails on attempt 0, so healthy becomes false, finally
            // disposes it, and attempt 1 runs on a new connection. If attempt 0 was already fresh,
            // or attempt 1 fails, the exception goes to the outer catch.
            if (attempt > 0 || !connection.IsReused)
              throw;//首次已是新连接/已重试过 → 真失败，直接上抛
          }
          finally
          {
            // This runs for every successful rent, so each slot is released exactly once whether
            // the upload succeeds or throws.
            pool.Return(connection, healthy);
          }
        }

        return false;
      }
      catch (Exception ex)
      {
        AppRuntime.Logger.Error($"FTP上传文件失败！文件名：{fileName}，路径：{filePath}", ex);
        return false;
      }
    }

    //FTP 交互：二进制模式→创建目录→切目录→写流
    private async Task UploadAsync(IFtpClient ftpClient, string fileName, byte[] content, string filePath)
    {
      await ftpClient.SetTransferMode(FtpTransferMode.Binary);
      try
      {
        // Errors from creating or entering the directory become a ValidationException, so they are
        // never retried on a new connection.
        await ftpClient.CreateDirectoryAsync(filePath);
        await ftpClient.ChangeWorkingDirectoryAsync(filePath);
      }
      catch (Exception ex)
      {
        AppRuntime.Logger.Error($"创建目录失败！请检查服务器目录权限！{filePath}", ex);
        throw new CYVIVO.Domain.Validation.ValidationException("创建目录失败！请检查服务器目录权限！");
      }

      // Disposing the stream ends the write; the bytes are written to fileName inside filePath.
      using (var writeStream = await ftpClient.OpenFileWriteStreamAsync(fileName))
      {
        await writeStream.WriteAsync(content, 0, content.Length);
      }
    }    
  }
}
