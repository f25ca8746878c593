using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.Enums
{
    /// <summary>
    /// 用品用途状态
    /// </summary>
    public enum RecordStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 已归档
        /// </summary>
        [Label("已归档")]
        Archive = 1
    }

    /// <summary>
    /// 设备使用用途状态
    /// </summary>
    public enum UsePurpose
    {
        /// <summary>
        /// 检测
        /// </summary>
        [Label("检测")]
        Inspect = 0,

        /// <summary>
        /// 期间检查
        /// </summary>
        [Label("期间检查")]
        PeriodCheck = 1,

        /// <summary>
        /// 设备校准
        /// </summary>
        [Label("设备校准")]
        Calibration = 2,

        /// <summary>
        /// 培训
        /// </summary>
        [Label("培训")]
        Training = 3,

        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]        
        Others = 4
    }

    /// <summary>
    /// 设备验收使用状态
    /// </summary>
    public enum EquipUsageRecordStatus
    {
        /// <summary>
        /// 未归档
        /// </summary>
        [Label("未归档")]
        Unfiled = 0,

        /// <summary>
        /// 已归档
        /// </summary>
        [Label("已归档")]
        Filed = 1
    }

    /// <summary>
    /// 设备验收结果
    /// </summary>
    public enum EquipAcceptResult
    {
        /// <summary>
        /// 通过
        /// </summary>
        [Label("验收通过")]
        OK = 1,

        /// <summary>
        /// 不通过
        /// </summary>
        [Label("验收不通过")]
        NG = 2
    }
}
