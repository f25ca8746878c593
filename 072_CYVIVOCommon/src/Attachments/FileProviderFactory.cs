/*
 * Provides one process-wide instance, Current, that hands out the storage, download and delete
 * providers. Each getter returns a provider given earlier through its setter. Otherwise it picks
 * one from path.attachmentType: ftp, disk, or oss (resolved from the service container), with disk
 * for any other value. The chosen provider is then cached, so the setting is read only until a
 * provider exists. A setter can replace the cached provider at any time.
 */
using CYVIVO.Documents;

namespace CYVIVO.Common.Attachments
{
    /// <summary>
    /// 文件Providder工厂类
    /// </summary>
    public class FileProviderFactory
    {
        /// <summary>
        /// The private constructor means instances are made only inside this class, and Current is
        /// that instance.
        /// </summary>
        private FileProviderFactory() { }
        private IFileStorageProvider _fileStorageProvider { get; set; }
        private IFileDownloadProvder _fileDownloadProvder { get; set; }
        private IFileDeleteProvider _fileDeleteProvider { get; set; }
        /// <summary>
        /// 配置文件存储Providder
        /// </summary>
        /// <param name="fileStorageProvider"></param>
        public void SetFileStorageProvder(IFileStorageProvider fileStorageProvider)
        {
            _fileStorageProvider = fileStorageProvider;
        }
        /// <summary>
        /// 拿到文件存储Provider
        /// </summary>
        /// <returns></returns>
        public IFileStorageProvider GetFileStorageProvder()
        {
            // Once a provider is cached, the setting is no longer read, so later config changes
            // have no effect until a setter is called.
            if (_fileStorageProvider != null)
                return _fileStorageProvider;
            var type = AppRuntime.Config.Get<string>("path.attachmentType", null);
            if (type.EqualsIgnoreCase("ftp"))
                _fileStorageProvider = new FtpFileStorageProvider();
            else if (type.EqualsIgnoreCase("disk"))
                _fileStorageProvider = new DiskFileStorageProvider();
            else if (type.EqualsIgnoreCase("oss"))
                _fileStorageProvider = AppRuntime.Service.Resolve<IFileStorageProvider>();
            else
                //默认为本地文件服务器
                _fileStorageProvider = new DiskFileStorageProvider();
            return _fileStorageProvider;
        }
        /// <summary>
        /// 配置文件下载Providder
        /// </summary>
        /// <param name="fileDownloadProvder"></param>
        public void SetFileDownloadProvder(IFileDownloadProvder fileDownloadProvder)
        {
            _fileDownloadProvder = fileDownloadProvder;
        }
        /// <summary>
        /// 拿到文件下载Provider
        /// </summary>
        /// <returns></returns>
        public IFileDownloadProvder GetFileDownloadProvder()
        {
            if (_fileDownloadProvder != null)
                return _fileDownloadProvder;
            // This uses the same setting and selection rule as the storage getter.
            var type = AppRuntime.Config.Get<string>("path.attachmentType", null);
            if (type.EqualsIgnoreCase("ftp"))
                _fileDownloadProvder = new FtpFileDownloadProvder();
            else if (type.EqualsIgnoreCase("disk"))
                _fileDownloadProvder = new DiskFileDownloadProvder();
            else if (type.EqualsIgnoreCase("oss"))
                _fileDownloadProvder = AppRuntime.Service.Resolve<IFileDownloadProvder>();
            else
                //默认为本地文件服务器
                _fileDownloadProvder = new DiskFileDownloadProvder();
            return _fileDownloadProvder;
        }
        /// <summary>
        /// 配置文件删除Providder
        /// </summary>
        /// <param name="fileDeleteProvider"></param>
        public void SetFileDeleteProvider(IFileDeleteProvider fileDeleteProvider)
        {
            _fileDeleteProvider = fileDeleteProvider;
        }
        /// <summary>
        /// 拿到文件删除Provider
        /// </summary>
        /// <returns></returns>
        public IFileDeleteProvider GetFileDeleteProvider()
        {
            if (_fileDeleteProvider != null)
                return _fileDeleteProvider;
            // The delete provider is chosen by the same rule, so all three providers follow one
            // setting unless a setter overrides one of them.
            var type = AppRuntime.Config.Get<string>("path.attachmentType", null);
            if (type.EqualsIgnoreCase("ftp"))
                _fileDeleteProvider = new FtpFileDeleteProvder();
            else if (type.EqualsIgnoreCase("disk"))
                _fileDeleteProvider = new DiskFileDeleteProvder();
            else if (type.EqualsIgnoreCase("oss"))
                _fileDeleteProvider = AppRuntime.Service.Resolve<IFileDeleteProvider>();
            else
                //默认为本地文件服务器
                _fileDeleteProvider = new DiskFileDeleteProvder();
            return _fileDeleteProvider;
        }

        /// <summary>
        /// This is the shared instance that AttachmentController uses to reach its providers.
        /// </summary>
        public static FileProviderFactory Current = new FileProviderFactory();
    }
}
