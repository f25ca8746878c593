/*
 * Chooses the file storage and download providers that FileProviderFactory.Current will use,
 * letting the "path.attachmentType" setting override whatever provider the caller passes in. Each
 * public method asks its private helper for a provider built from that setting. "ftp" and "disk"
 * (case ignored) create new instances, "oss" resolves one from AppRuntime.Service, and any other
 * value yields null, so the caller's argument is installed instead. Both methods return the same
 * ConfigManager so calls can be chained.
 */
using CYVIVO.Configuration;
using CYVIVO.Documents;
using CYVIVO.Common.Attachments;

namespace CYVIVO
{
    public static class ConfigExtension
    {
        public static ConfigManager UseFileStoreage(this ConfigManager config, IFileStorageProvider fileStorageProvider)
        {
            var configStoreage = GetConfigStoreageProvder();
            // The argument is used only when the setting picks no provider; a recognised
            // configured value always wins over it.
            if (configStoreage != null)
            {
                FileProviderFactory.Current.SetFileStorageProvder(configStoreage);
            }
            else
            {
                FileProviderFactory.Current.SetFileStorageProvder(fileStorageProvider);
            }
            return config;
        }

        private static IFileStorageProvider GetConfigStoreageProvder()
        {
            // The download helper below reads this same key, so storage and download always follow
            // one setting.
            var cofigStoreage = AppRuntime.Config.Get<string>("path.attachmentType", null);
            if(cofigStoreage.EqualsIgnoreCase("ftp"))
            {
                return new FtpFileStorageProvider();
            }
            if (cofigStoreage.EqualsIgnoreCase("disk"))
            {
                return new DiskFileStorageProvider();
            }
            if (cofigStoreage.EqualsIgnoreCase("oss"))
            {
                // For "oss" the provider comes from the service container, so this branch relies
                // on an IFileStorageProvider registration existing there.
                return AppRuntime.Service.Resolve<IFileStorageProvider>();
            }
            return null;
        }

        public static ConfigManager UseFileDownload(this ConfigManager config, IFileDownloadProvder fileDownloadProvder)
        {
            var downLoadProvder = GetConfigDownloadProvder();
            if(downLoadProvder!=null)
            {
                FileProviderFactory.Current.SetFileDownloadProvder(downLoadProvder);
            }
            else
            {
                FileProviderFactory.Current.SetFileDownloadProvder(fileDownloadProvder);
            }
            return config;
        }

        private static IFileDownloadProvder GetConfigDownloadProvder()
        {
            var cofigStoreage = AppRuntime.Config.Get<string>("path.attachmentType", null);
            if (cofigStoreage.EqualsIgnoreCase("ftp"))
            {
                return new FtpFileDownloadProvder();
            }
            if (cofigStoreage.EqualsIgnoreCase("disk"))
            {
                return new DiskFileDownloadProvder();
            }
            if (cofigStoreage.EqualsIgnoreCase("oss"))
            {
                return AppRuntime.Service.Resolve<IFileDownloadProvder>();
            }
            return null;
        }
    }
}
