namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体提交（保存）时的操作
    /// </summary>
    public enum SubmitAction
    {
        /// <summary>
        /// 新增
        /// </summary>
        Insert = 1,

        /// <summary>
        /// 修改
        /// </summary>
        Update = 2,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = 3
    }
}
