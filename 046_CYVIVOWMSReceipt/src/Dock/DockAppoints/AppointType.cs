using CYVIVO.ObjectModel;

namespace CYVIVO.Dock.DockAppoints
{
    /// <summary>
    /// 预约类型
    /// </summary>
    public enum AppointType
    {
        /// <summary>送货</summary>
        [Label("送货")]
        DELIVERY = 0,
    }
}
