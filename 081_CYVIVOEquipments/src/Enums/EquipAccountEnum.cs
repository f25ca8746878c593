using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.Enums
{
    /// <summary>
    /// 设备领用状态(领用,归还,调拨)
    /// </summary>
    public enum EquipUseType
    {
        /// <summary>
        /// 领用
        /// </summary>
        [Label("设备领用")]
        EquipIssue = 1,

        /// <summary>
        /// 归还
        /// </summary>
        [Label("设备归还")]
        EquipReturn = 2,

        /// <summary>
        /// 调拨
        /// </summary>
        [Label("设备调拨")]
        EquipAllocate = 3,

        /// <summary>
        /// 闲置
        /// </summary>
        [Label("设备闲置")]
        Idle = 4,

        Use = EquipIssue,
        Reuse = EquipReturn,
    }

    /// <summary>
    /// 模具存放位置
    /// </summary>
    public enum MoldPosition
    {
        /// <summary>
        /// 内部
        /// </summary>
        [Label("内部")]
        Internal=0,
        /// <summary>
        /// 外部
        /// </summary>
        [Label("外部")]
        External = 1,
        内部 = Internal,
        外部 = External,
    }
}
