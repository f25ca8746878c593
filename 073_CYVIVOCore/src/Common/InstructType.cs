using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 仓储设备（WCS）指令类型
    /// </summary>
    public enum InstructType
    {
        /// <summary>
        /// 入库
        /// </summary>
        [Label("入库")]
        IN = 0,

        /// <summary>
        /// 上架
        /// </summary>
        [Label("上架")]
        上架 = 1,

        /// <summary>
        /// 拣选
        /// </summary>
        [Label("拣选")]
        拣选 = 2,

        /// <summary>
        /// 出库
        /// </summary>
        [Label("出库")]
        Outbound = 3,

        /// <summary>
        /// 移库
        /// </summary>
        [Label("移库")]
        Move = 4,

        /// <summary>
        /// 移动
        /// </summary>
        [Label("移动")]
        Movement = 5,

        /// <summary>
        /// 站台移动
        /// </summary>
        [Label("站台移动")]
        STATION_MOVE = 6,

        /// <summary>
        /// 入库任务
        /// </summary>
        [Label("入库任务")]
        StoreTask = 7,

        /// <summary>
        /// 出库任务
        /// </summary>
        [Label("出库任务")]
        OutTask = 8,

        /// <summary>
        /// 按托盘任务
        /// </summary>
        [Label("按托盘任务")]
        TaskByLpn = 9,

        /// <summary>
        /// 堆垛机入库
        /// </summary>
        [Label("堆垛机入库")]
        SrmIn = 10,

        /// <summary>
        /// AGV上架
        /// </summary>
        [Label("AGV上架")]
        PutawayAgv = 11,

        /// <summary>
        /// AGV取货
        /// </summary>
        [Label("AGV取货")]
        ExtractAgv = 12,

        /// <summary>
        /// AGV缓存区
        /// </summary>
        [Label("AGV缓存区")]
        BufferAgv = 13,

        /// <summary>
        /// 库外到库外
        /// </summary>
        [Label("库外到库外")]
        OtherToOther = 14,

        /// <summary>
        /// 库外到出口
        /// </summary>
        [Label("库外到出口")]
        OtherToOuter = 15,
    }
}
