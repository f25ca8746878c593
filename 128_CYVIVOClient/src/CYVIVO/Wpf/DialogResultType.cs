namespace CYVIVO.Wpf
{
    /// <summary>
    /// 对话框的结果（IDialogContent.Result）：按下的按钮的序号，默认按钮“确定”“取消”
    /// </summary>
    public static class DialogResultType
    {
        /// <summary>直接关闭</summary>
        public const int None = -1;

        /// <summary>确定</summary>
        public const int Yes = 0;

        /// <summary>取消</summary>
        public const int No = 1;
    }
}
