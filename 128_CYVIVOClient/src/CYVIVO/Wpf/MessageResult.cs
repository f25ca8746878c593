/*
 * Button indexes that dialogs return: 0 for the first button (OK) and 1 for Cancel.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 对话框（<see cref="View.Workbench.IDialogContent.Result"/>）的结果：按下的按钮的序号，默认按钮“确定”“取消”
    /// </summary>
    public static class MessageResult
    {
        public const int OK = 0;
        public const int Cancel = 1;
    }
}
