namespace WIP.Resources
{
    /// <summary>
    /// 采集界面共用的常量
    /// </summary>
    public static class Commons
    {
        /// <summary>
        /// 对话框按下的按钮（IDialogContent.Result：按钮的序号，默认按钮为“确定”“取消”）
        /// </summary>
        public static class ResultEnum
        {
            /// <summary>确定</summary>
            public const int OK = 0;

            /// <summary>取消</summary>
            public const int Cancel = 1;
        }
    }
}
