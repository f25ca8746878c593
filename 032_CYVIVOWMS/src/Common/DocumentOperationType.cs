/*
 * Kinds of logged document actions, with implicit values 0 to 3 in declaration order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    public enum DocumentOperationType
    {
        [Label("上传")]
        Upload ,    
        [Label("预览")]
        Preview,   
        [Label("下载")]
        Download,   
        [Label("删除")]
        Delete,
    }
}
