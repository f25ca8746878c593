using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 比较类型
    /// </summary>
    public enum CompareType
    {
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        New = 0,

        /// <summary>
        /// 变更
        /// </summary>
        [Label("变更")]
        Change = 1,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 2,

        /// <summary>
        /// 没变更
        /// </summary>
        [Label("没变更")]
        UnChange = 3,

        NoChange = UnChange,
        Close = Cancel,
        Equal = UnChange,
        Update = Change,
        NewAdd = New,
        NotExit = Cancel,
        Valid = New,
        Invalid = Cancel,
    }
}
