/*
 * Whether serial numbers have been generated or not yet.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    public enum IsCreateSn
    {
        [Label("已生成")]
        True,
        [Label("未生成")]
        Flase
    }
}
