namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 本系统活动输入项的界面提示（设计器按它选择输入控件）
    /// </summary>
    public static class CyvivoActivityInputUIHints
    {
        /// <summary>
        /// 组织树
        /// </summary>
        public const string OrgTree = CustomActivityInputUIHintsExt.OrgTree;
    }
}
