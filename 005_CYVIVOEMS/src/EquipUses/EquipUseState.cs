using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// 设备领用单状态
    /// </summary>
    public enum EquipUseState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("创建")]
        New,
        /// <summary>
        /// 待确认
        /// </summary>
        [Label("待确认")]
        ToConfirm,
        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finish
    }
}
