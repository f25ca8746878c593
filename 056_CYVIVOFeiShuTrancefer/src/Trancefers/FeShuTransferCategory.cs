/*
 * Enumerations with Chinese display labels for enabled state and sync type; Enable and RealTime
 * are 0, so each is the default value of its type.
 */
using CYVIVO.ObjectModel;
namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    #region 启用状态枚举类
    /// <summary>
    /// 启用状态枚举类
    /// </summary>
    public enum StatusCategory
    {
        [Label("启用")]
        Enable = 0,

        [Label("禁用")]
        Disable = 1,
    }
    #endregion

    #region 同步类型枚举
    /// <summary>
    /// 同步类型枚举
    /// </summary>
    public enum SyncTypeCategory
    {
        [Label("实时同步")]
        RealTime = 0,

        [Label("定时同步")]
        Scheduled = 1,
    }
    #endregion
}
