using System;
using System.ComponentModel;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 数值范围（两端包含，任一端可为空），查询条件用
    /// </summary>
    [Serializable]
    public class NumberRange : INotifyPropertyChanged
    {
        private decimal? _beginValue;
        private decimal? _endValue;

        public NumberRange() { }

        public NumberRange(decimal? beginValue, decimal? endValue)
        {
            _beginValue = beginValue;
            _endValue = endValue;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 开始值
        /// </summary>
        public decimal? BeginValue
        {
            get => _beginValue;
            set { _beginValue = value; this.OnPropertyChanged(nameof(BeginValue)); }
        }

        /// <summary>
        /// 结束值
        /// </summary>
        public decimal? EndValue
        {
            get => _endValue;
            set { _endValue = value; this.OnPropertyChanged(nameof(EndValue)); }
        }

        protected virtual void OnPropertyChanged(string propertyName)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 核心对象：实体与查询结果对象的公共标识
    /// </summary>
    public interface ICoreObject
    {
    }

    public abstract partial class Entity : ICoreObject
    {
    }

    public partial interface ISelectQueryer<TResult>
    {
        /// <summary>
        /// 把投影的行读成 <typeparamref name="TOut"/>（按列名对应属性）；TBase 为结果对象的基类型
        /// </summary>
        System.Collections.Generic.List<TOut> ToList<TBase, TOut>();
    }

    internal partial class SelectQueryer<TResult>
    {
        public System.Collections.Generic.List<TOut> ToList<TBase, TOut>() => this.ToList<TOut>();
    }
}

namespace CYVIVO.MetaModel
{
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using CYVIVO.Domain;

    /// <summary>
    /// 视图映射用的查询起点：Meta.MapView(() => Query.From&lt;T&gt;()) 或 Query.Table("表").Join(...)
    /// </summary>
    public static class Query
    {
        /// <summary>
        /// 实体 T 的查询
        /// </summary>
        public static IEntityQueryer<T> From<T>() where T : Entity => DB.Query<T>();

        /// <summary>
        /// 按表名的查询
        /// </summary>
        public static TableQuery Table(string tableName) => new TableQuery(tableName);
    }

    /// <summary>
    /// 按表名的查询：可与另一张表连接并选择列，ToString() 给出视图 SQL
    /// </summary>
    public class TableQuery
    {
        public TableQuery(string tableName)
        {
            this.TableName = tableName;
        }

        public string TableName { get; }

        /// <summary>
        /// 内连接另一张表（本表 leftColumn = 另一表 rightColumn），selector 由列访问器选择列，匿名对象的属性名为列的别名
        /// </summary>
        public TableJoinQuery Join(TableQuery right, string leftColumn, string rightColumn, Func<dynamic, object> selector)
            => new TableJoinQuery(this, right, leftColumn, rightColumn, selector);

        public override string ToString() => "SELECT * FROM `" + this.TableName + "`";
    }

    /// <summary>
    /// 两表连接的视图查询
    /// </summary>
    public class TableJoinQuery
    {
        private readonly TableQuery _left, _right;
        private readonly string _leftColumn, _rightColumn;
        private readonly Func<dynamic, object> _selector;

        internal TableJoinQuery(TableQuery left, TableQuery right, string leftColumn, string rightColumn, Func<dynamic, object> selector)
        {
            _left = left; _right = right; _leftColumn = leftColumn; _rightColumn = rightColumn; _selector = selector;
        }

        private sealed class ColumnRecorder : DynamicObject
        {
            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                result = new ColumnName(binder.Name);
                return true;
            }
        }

        private sealed class ColumnName
        {
            public ColumnName(string name) { this.Name = name; }
            public string Name { get; }
        }

        /// <summary>
        /// 视图 SQL：选择的列先在左表找，左表没有时取右表
        /// </summary>
        public override string ToString()
        {
            var selected = _selector(new ColumnRecorder());
            var leftColumns = ReadColumns(_left.TableName);
            var columns = new List<string>();
            foreach (var p in selected.GetType().GetProperties())
            {
                var column = (p.GetValue(selected) as ColumnName)?.Name ?? p.Name;
                string source;
                if (leftColumns == null) source = "`" + column + "`";
                else source = (leftColumns.Contains(column) ? "a." : "b.") + "`" + column + "`";
                columns.Add(source + " AS `" + p.Name + "`");
            }
            return "SELECT " + string.Join(", ", columns) + " FROM `" + _left.TableName + "` a INNER JOIN `" + _right.TableName
                + "` b ON a.`" + _leftColumn + "` = b.`" + _rightColumn + "`";
        }

        private static HashSet<string> ReadColumns(string tableName)
        {
            try
            {
                using (var db = CYVIVO.Data.DbAccesserFactory.Create())
                {
                    var table = db.ExecuteDataTable("SELECT * FROM `" + tableName + "` LIMIT 0");
                    return new HashSet<string>(table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
                // 读不到表结构时列不加表前缀
                return null;
            }
        }
    }
}
