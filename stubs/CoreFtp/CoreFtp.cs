// Stand-in for the CoreFtp package, which no registry here serves: only the members that the
// project calls (072 attachments, 034 FTP factory and pool, 046 receipt files). The FTP work is
// handed on to the served FluentFTP client.
using System;
using System.IO;
using System.Threading.Tasks;
using FluentFTP;

namespace CoreFtp.Enum
{
    /// <summary>传输方式</summary>
    public enum FtpTransferMode
    {
        Ascii,
        Binary,
    }
}

namespace CoreFtp
{
    using CoreFtp.Enum;

    /// <summary>FTP 连接的设置</summary>
    public class FtpClientConfiguration
    {
        public string Host { get; set; }
        public int Port { get; set; } = 21;
        public string Username { get; set; }
        public string Password { get; set; }
        public int TimeoutSeconds { get; set; } = 120;
    }

    /// <summary>FTP 客户端</summary>
    public interface IFtpClient : IDisposable
    {
        bool IsConnected { get; }
        Task LoginAsync();
        Task SetTransferMode(FtpTransferMode transferMode);
        Task CreateDirectoryAsync(string directory);
        Task ChangeWorkingDirectoryAsync(string directory);
        Task<Stream> OpenFileWriteStreamAsync(string fileName);
        Task<Stream> OpenFileReadStreamAsync(string fileName);
        Task DeleteFileAsync(string fileName);
    }

    /// <summary>FTP 客户端：登录后在工作目录中建目录、写读删文件</summary>
    public class FtpClient : IFtpClient
    {
        private readonly AsyncFtpClient _client;

        public FtpClient(FtpClientConfiguration configuration)
        {
            _client = new AsyncFtpClient(configuration.Host, configuration.Username, configuration.Password, configuration.Port);
            _client.Config.ConnectTimeout = configuration.TimeoutSeconds * 1000;
            _client.Config.ReadTimeout = configuration.TimeoutSeconds * 1000;
        }

        public bool IsConnected => _client.IsConnected;

        public Task LoginAsync() => _client.Connect();

        public Task SetTransferMode(FtpTransferMode transferMode)
        {
            // This only records the data type for later OpenRead and OpenWrite calls and sends
            // nothing to the server, whereas CoreFtp's SetTransferMode sends a TYPE command at
            // once.
            _client.Config.UploadDataType = _client.Config.DownloadDataType = transferMode == FtpTransferMode.Binary ? FtpDataType.Binary : FtpDataType.ASCII;
            return Task.CompletedTask;
        }

        public Task CreateDirectoryAsync(string directory) => _client.CreateDirectory(directory);

        public Task ChangeWorkingDirectoryAsync(string directory) => _client.SetWorkingDirectory(directory);

        public async Task<Stream> OpenFileWriteStreamAsync(string fileName)
            => new TransferStream(await _client.OpenWrite(fileName, _client.Config.UploadDataType), _client);

        public async Task<Stream> OpenFileReadStreamAsync(string fileName)
            => new TransferStream(await _client.OpenRead(fileName, _client.Config.DownloadDataType), _client);

        public Task DeleteFileAsync(string fileName) => _client.DeleteFile(fileName);

        public void Dispose() => _client.Dispose();

        /// <summary>数据连接的流：关闭时读取服务器对这次传输的应答，之后才能发下一条命令</summary>
        private sealed class TransferStream : Stream
        {
            private readonly Stream _inner;
            private readonly AsyncFtpClient _client;
            private bool _closed;

            public TransferStream(Stream inner, AsyncFtpClient client) { _inner = inner; _client = client; }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => _inner.CanWrite;
            public override long Length => _inner.Length;
            public override long Position { get => _inner.Position; set => _inner.Position = value; }
            public override void Flush() => _inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
            public override void SetLength(long value) => _inner.SetLength(value);
            public override void Write(byte[] buffer, int offset, int count) => _inner.Write(buffer, offset, count);
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken) => _inner.ReadAsync(buffer, offset, count, cancellationToken);
            public override Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken) => _inner.WriteAsync(buffer, offset, count, cancellationToken);

            protected override void Dispose(bool disposing)
            {
                if (disposing && !_closed)
                {
                    _closed = true;
                    _inner.Dispose();
                    _client.GetReply().GetAwaiter().GetResult();
                }
                base.Dispose(disposing);
            }
        }
    }
}
