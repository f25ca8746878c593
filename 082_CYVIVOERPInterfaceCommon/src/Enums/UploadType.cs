/*
 * Lists the upload kinds, each pinned to a fixed integer and given display text through a Label
 * attribute.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Enums
{
    /// <summary>
    /// 上传类型：入库、出库、调拨
    /// </summary>
    public enum UploadType
    {
        [Label("入库")]
        InStorage = 0,
        [Label("出库")]
        OutStorage = 1,
        [Label("调拨")]
        Allocate = 2,
        [Label("变更")]
        Adjust = 3
    }
}
