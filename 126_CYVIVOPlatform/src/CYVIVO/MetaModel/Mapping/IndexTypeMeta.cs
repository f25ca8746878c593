/*
 * Two index kinds under alias names; aliases share the underlying value, so code cannot tell
 * NonClustered from Normal or DescUnique from Unique.
 */
namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 列索引的类型（ColumnMeta.HasIndex(IndexTypeMeta)）
    /// </summary>
    public enum IndexTypeMeta
    {
        /// <summary>普通（非唯一）索引</summary>
        Normal = 0,
        Index = Normal, NormalIndex = Normal, NonUnique = Normal, NonClustered = Normal, Performance = Normal,

        /// <summary>唯一索引：列值不能重复</summary>
        Unique = 1,
        UNIQUE = Unique, DescUnique = Unique,
    }
}
