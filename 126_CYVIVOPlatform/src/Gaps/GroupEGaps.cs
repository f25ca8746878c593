using System;
using System.Threading;

// Platform gaps found by group E (QMS parts); each type stands in the namespace its callers import.

namespace CYVIVO.DataValidation
{
    /// <summary>
    /// 在作用域内关闭数据权限过滤（可嵌套；Dispose 时恢复进入前的状态）。
    /// </summary>
    public sealed class DataPermissionDisabled : IDisposable
    {
        private static readonly AsyncLocal<int> _depth = new AsyncLocal<int>();
        private bool _disposed;

        public DataPermissionDisabled()
        {
            _depth.Value = _depth.Value + 1;
        }

        /// <summary>
        /// 当前执行上下文是否处于关闭数据权限的作用域内
        /// </summary>
        public static bool IsDisabled => _depth.Value > 0;

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (_depth.Value > 0) _depth.Value = _depth.Value - 1;
        }
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 平台通用常量（字段长度等）
    /// </summary>
    public static class CYVIVOConstants
    {
        /// <summary>
        /// 长备注字段的最大长度
        /// </summary>
        public const int MemoLength2000 = 2000;
    }
}

namespace CYVIVO.Data
{
    /// <summary>
    /// 已格式化好的 SQL 片段（表名、列名已按元数据填入）
    /// </summary>
    [Serializable]
    public class FormattedSql
    {
        public FormattedSql(string sql)
        {
            Sql = sql ?? string.Empty;
        }

        /// <summary>
        /// SQL 文本
        /// </summary>
        public string Sql { get; }

        public override string ToString() => Sql;
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// EntityList 按 Id 查找（列表.Find(id)）
    /// </summary>
    public static class GroupEEntityListExtension
    {
        /// <summary>
        /// 按 Id 在列表中查找实体，没有时为空
        /// </summary>
        public static T Find<T>(this EntityList<T> list, double id) where T : Entity
        {
            return list?.FindById(id);
        }
    }
}
