namespace CYVIVO.Wpf
{
    /// <summary>
    /// 对话框的结果（IDialogContent.Result、ShowDialog 的返回值：按下的按钮的序号，直接关闭时为 -1）
    /// </summary>
    public static class UIDialogResult
    {
        /// <summary>确定（第一个按钮）</summary>
        public const int OK = 0;
    }
}
