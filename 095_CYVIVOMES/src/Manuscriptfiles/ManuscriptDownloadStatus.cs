/*
 * Download flag for manuscript files, stored as 0 and 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Manuscriptfiles
{
    public enum ManuscriptDownloadStatus
    {
        [Label("未下载")]
        NotDownloaded = 0,
        [Label("已下载")]
        Downloaded = 1
    }
}
