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
        [CYVIVO.ObjectModel.Label("插入实体")]
        Insert = 1,

        /// <summary>
        /// 修改
        /// </summary>
        [CYVIVO.ObjectModel.Label("更新实体")]
        Update = 2,

        /// <summary>
        /// 删除
        /// </summary>
        [CYVIVO.ObjectModel.Label("删除实体")]
        Delete = 3,

        // 调用方使用的同义名：与上面三个值相同
        /// <summary>同 Insert</summary>
        Create = Insert, Add = Insert, Inserted = Insert, Insertion = Insert, InsertSaved = Insert,
        /// <summary>同 Update</summary>
        Modify = Update, Modified = Update, Edit = Update, Change = Update, UpdateSaved = Update,
        /// <summary>同 Delete</summary>
        Deleted = Delete, Deletion = Delete, PersistentRemove = Delete,

        // 调用方的"持久化"（首次保存，与 PersistentRemove 相对）同 Insert；"保存"（已有实体再次保存）同 Update
        /// <summary>同 Insert</summary>
        Persist = Insert, Persistent = Insert, Persisted = Insert,
        /// <summary>同 Update</summary>
        Save = Update, Saved = Update, Saving = Update, Submit = Update, PreCheck = Update,
    }
}
