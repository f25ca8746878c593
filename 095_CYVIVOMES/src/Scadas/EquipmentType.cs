using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 数采设备类型（拉丝/曲丝设备）
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// 拉丝
        /// </summary>
        [Label("拉丝")]
        WireDrawing = 0,

        /// <summary>
        /// 曲丝
        /// </summary>
        [Label("曲丝")]
        Winding = 1,
    }
}
