namespace CYVIVO.Domain.Enums
{
    /// <summary>
    /// 公共枚举
    /// </summary>
    public static class PublicEnum
    {
        /// <summary>
        /// 单据提交状态（用作上传ERP的步骤：已保存提交的单据下一步审核）
        /// </summary>
        public enum SubmitState
        {
            /// <summary>
            /// 已保存提交
            /// </summary>
            SavedSubmitted = 2,
        }
    }
}
