using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Elec.Core.Enums
{
    /// <summary>
    /// 物料的供料类型
    /// </summary>
    [Label("物料的供料类型")]
    public enum StanceType
    {
        /// <summary>
        /// 带状
        /// </summary>
        [Label("带状")]
        Banding = 5,

        /// <summary>
        /// Tray盘
        /// </summary>
        [Label("Tray盘")]
        Tray = 10,

        /// <summary>
        /// 手贴
        /// </summary>
        [Label("手贴")]
        HandStick = 15,

        /// <summary>
        /// 管装
        /// </summary>
        [Label("管装")]
        Tube = 20,
    }

    /// <summary>
    /// 正反面类型
    /// </summary>
    [Label("正反面类型")]
    public enum Deck
    {
        /// <summary>
        /// TOP
        /// </summary>
        [Label("正面")]
        TOP = 5,

        /// <summary>
        /// BOT
        /// </summary>
        [Label("背面")]
        BOT = 10,
    }

    /// <summary>
    /// 是否上线
    /// </summary>
    [Label("是否上线")]
    public enum UplineState
    {
        /// <summary>
        /// 上线
        /// </summary>
        [Label("上线")]
        Online = 5,

        /// <summary>
        /// 下线
        /// </summary>
        [Label("下线")]
        Downline = 10,

        /// <summary>
        /// 停工
        /// </summary>
        [Label("停工")]
        ShutDown = 15,

        /// <summary>
        /// 队列
        /// </summary>
        [Label("队列")]
        Queue = 20,
    }

    /// <summary>
    /// 轨道类型
    /// </summary>
    [Label("轨道类型")]
    public enum OrbitType
    {
        /// <summary>
        /// 单轨
        /// </summary>
        [Label("单轨")]
        Monorail = 5,

        /// <summary>
        /// 双轨
        /// </summary>
        [Label("双轨")]
        DoubleRail = 10,
    }

    /// <summary>
    /// 键事件类型
    /// </summary>
    [Label("键事件类型")]
    public enum KeyEventType
    {
        /// <summary>
        /// 前加工
        /// </summary>
        [Label("前加工")]
        PreProcessing = 10,
    }
}
