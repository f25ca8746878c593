using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting
{
    /// <summary>
    /// 替代料启用状态（取值与 State 相同）
    /// </summary>
    public enum StateType
    {
        [Label("可用")]
        Enable = State.Enable,
        [Label("禁用")]
        Disable = State.Disable,
    }

    /// <summary>
    /// 替代规则状态常量
    /// </summary>
    public static class ItemReplaceState
    {
        /// <summary>
        /// 启用
        /// </summary>
        public const State Enabled = State.Enabled;

        /// <summary>
        /// 禁用
        /// </summary>
        public const State Disabled = State.Disabled;
    }
}
