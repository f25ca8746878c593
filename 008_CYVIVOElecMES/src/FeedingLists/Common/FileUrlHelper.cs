/*
 * Returns the file download provider, creating and registering one from the path.attachmentType
 * setting when the factory has none yet.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Documents;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    public class FileUrlHelper
    {
        public IFileDownloadProvder GetFileDownloadProvder()
        {
            IFileDownloadProvder fileDownloadProvder = FileProviderFactory.Current.GetFileDownloadProvder();
            // An already registered provider wins, so the setting is read only while none is
            // registered.
            if (fileDownloadProvder != null)
            {
                return fileDownloadProvder;
            }
            string @string = AppRuntime.Config.Get<string>("path.attachmentType");
            // "ftp" selects the FTP provider; "disk" and any other value fall back to the disk
            // provider.
            if (@string.EqualsIgnoreCase("ftp"))
            {
                fileDownloadProvder = new FtpFileDownloadProvder();
            }
            else if (@string.EqualsIgnoreCase("disk"))
            {
                fileDownloadProvder = new DiskFileDownloadProvder();
            }
            else
            {
                fileDownloadProvder = new DiskFileDownloadProvder();
            }
            // Registering the new provider makes later calls return this same instance.
            FileProviderFactory.Current.SetFileDownloadProvder(fileDownloadProvder);
            return fileDownloadProvder;
        }
    }
}
