namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 菜单/模块的视图在哪里打开
    /// </summary>
    public enum ViewTarget
    {
        /// <summary>
        /// 在主界面的页签中打开
        /// </summary>
        Default = 0,

        /// <summary>
        /// 在新窗口中打开
        /// </summary>
        NewWindow = 1,

        /// <summary>
        /// 在对话框中打开
        /// </summary>
        Dialog = 2
    }
}
