/*
 * Integer dialog codes: -1 when the dialog is closed without a button, and 0 and 1 for the first
 * two buttons. UserResult uses the same values.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 对话框（<see cref="View.Workbench.IDialogContent.Result"/>）的结果：按下的按钮的序号，默认按钮“确定”“取消”；直接关闭时为 None
    /// </summary>
    public static class DialogResult
    {
        public const int None = -1;
        /// <summary>
        /// OK and Ok are two spellings with the same value, 0.
        /// </summary>
        public const int OK = 0, Ok = 0;
        public const int Cancel = 1;
    }

    /// <summary>用户在对话框中的选择（同 <see cref="DialogResult"/>）</summary>
    public static class UserResult
    {
        public const int OK = DialogResult.OK, Cancel = DialogResult.Cancel;
    }
}
