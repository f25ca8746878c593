/*
 * Download flag for program files, stored as 0 and 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    public enum DownloadStatus
    {
        [Label("未下载")]
        NotDownloaded = 0,
        [Label("已下载")]
        Downloaded = 1
    }
}
