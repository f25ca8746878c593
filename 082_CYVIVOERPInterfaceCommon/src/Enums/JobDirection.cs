/*
 * Three directions plus extra names that alias them. Each alias has the same numeric value as its
 * base member, so IN, K3ToMom and others compare equal to Download.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Enums
{
    /// <summary>
    /// 接口任务方向
    /// </summary>
    public enum JobDirection
    {
        [Label("下载")] Download = 0,
        [Label("上传")] Upload = 1,
        [Label("查询")] Query = 2,
        [Label("下载")] DOWNLOAD = Download,
        [Label("下载")] DownloadFromERP = Download,
        [Label("下载")] IN = Download,
        [Label("下载")] K3ToMom = Download,
        [Label("下载")] inf2WMSDrt = Download,
        [Label("上传")] Outgoing = Upload,
        [Label("上传")] BusinessToOA = Upload,
        [Label("查询")] MomQueryK3 = Query,
    }
}
