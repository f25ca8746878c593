using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 调用结果
    /// </summary>
    public enum CallResult
    {
        /// <summary>
        /// 未保存
        /// </summary>
        [Label("接口已触发")]
        UnSave,

        /// <summary>
        /// 成功
        /// </summary>
        [Label("成功")]
        Success,

        /// <summary>
        /// 失败
        /// </summary>
        [Label("失败")]
        Fail,
        // 调用方的别名
        Executing = UnSave, 执行中 = UnSave, 未执行 = UnSave,
        成功 = Success,
        Failing = Fail, 失败 = Fail,
    }
}
