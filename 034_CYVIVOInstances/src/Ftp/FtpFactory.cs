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

    /// <summary>
    /// Settings are read once per instance. Factories with equal host, port, user and password
    /// share one pool.
    /// </summary>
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

    //FTP 交互：二进制模式→创建目录→切目录→写流
    private async Task UploadAsync(IFtpClient ftpClient, string fileName, byte[] content, string filePath)
    {
      await ftpClient.SetTransferMode(FtpTransferMode.Binary);
      try
      {
        // Any error while creating or entering the directory becomes a ValidationException and is
        // not retried.
        await ftpClient.CreateDirectoryAsync(filePath);
        await ftpClient.ChangeWorkingDirectoryAsync(filePath);
      }
      catch (Exception ex)
      {
        AppRuntime.Logger.Error($"创建目录失败！请检查服务器目录权限！{filePath}", ex);
        throw new CYVIVO.Domain.Validation.ValidationException("创建目录失败！请检查服务器目录权限！");
      }

      using (var writeStream = await ftpClient.OpenFileWriteStreamAsync(fileName))
      {
        await writeStream.WriteAsync(content, 0, content.Length);
      }
    }    
  }
}
