using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// Defines whether entered data has been submitted.
    /// </summary>
    public enum SubmitState
    {
        /// <summary>
        /// 未提交
        /// </summary>
        [Label("未提交")]
        ToSubmit,

        /// <summary>
        /// 已提交
        /// </summary>
        [Label("已提交")]
        Submitted
    }
}
