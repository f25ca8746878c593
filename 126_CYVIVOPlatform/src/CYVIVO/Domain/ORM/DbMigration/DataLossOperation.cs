namespace CYVIVO.Domain.ORM.DbMigration
{
    /// <summary>
    /// 会丢失数据的迁移操作（删表、删列）的处理方式。本平台的迁移只建表、补列、补索引，从不删除，
    /// 所以各选项都不会删除数据；选项留给调用者记录意图。
    /// </summary>
    public enum DataLossOperation
    {
        /// <summary>未指定（不执行会丢失数据的操作）</summary>
        Unknown = 0,
        /// <summary>不执行会丢失数据的操作</summary>
        Empty = 1,
    }
}
