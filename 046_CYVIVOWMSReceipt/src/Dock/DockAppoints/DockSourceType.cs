using CYVIVO.ObjectModel;

namespace CYVIVO.Dock.DockAppoints
{
    /// <summary>
    /// 月台预约来源类型
    /// </summary>
    public enum DockSourceType
    {
        /// <summary>送货单</summary>
        [Label("送货单")]
        ASN = 0,
    }
}
