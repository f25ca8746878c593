/*
 * Holds the query conditions as a blank entity edited through a form, and turns the filled-in
 * fields into results for the list view. TryExecuteQuery raises a cancellable Querying event and
 * then hands Query to the result view's loader. Query either passes the conditions to
 * DataProvider, or loads every entity and filters them in memory.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>查询之前：可取消，结果视图是查询结果要放入的视图</summary>
    public class QueryEventArgs : CancelEventArgs
    {
        public QueryEventArgs(LogicalView resultView) { this.ResultView = resultView; }

        /// <summary>结果视图</summary>
        public LogicalView ResultView { get; }
    }

    /// <summary>
    /// 查询视图：列表视图上方的查询条件（Current 是一个实体，其中填了值的、在查询视图中的属性为条件），
    /// 查询命令（QueryViewCommand）在它上面执行；TryExecuteQuery 按条件为结果视图（列表视图）加载数据。
    /// </summary>
    public partial class QueryLogicalView : LogicalView
    {
        private readonly System.Windows.Controls.ContentControl _host = new System.Windows.Controls.ContentControl();

        public QueryLogicalView(WPFEntityViewMeta meta) : base(meta)
        {
            // A fresh entity, built through a constructor that may be non-public, holds the
            // conditions and is also the form's data.
            this.Current = (Entity)Activator.CreateInstance(meta.EntityType, true);
            this.Data = this.Current;
        }

        /// <summary>结果视图（列表视图）</summary>
        public ListLogicalView ResultView { get; internal set; }

        /// <summary>按条件取数：参数为条件（Criteria 实体），或按条件的属性值生成的 CriteriaQuery（为空时在实体的全部数据中筛选）</summary>
        public Func<object, object> DataProvider { get; set; }

        /// <summary>查询之前（可取消；参数带结果视图）</summary>
        public event EventHandler<QueryEventArgs> Querying;

        /// <summary>
        /// 按条件为结果视图加载数据；查询被取消时为假
        /// </summary>
        public bool TryExecuteQuery()
        {
            var args = new QueryEventArgs(this.ResultView);
            this.Querying?.Invoke(this, args);
            if (args.Cancel) return false;
            // Loading is asynchronous, so true means the query was started, not finished. With no
            // result view nothing loads, but the result is still true.
            this.ResultView?.DataLoader.LoadDataAsync(this.Query);
            return true;
        }

        /// <summary>按条件取数</summary>
        public object Query()
        {
            // A property counts as a condition only when it is set: not null, not an empty string
            // and not its type's default. An int left at 0 or a bool at false is ignored.
            var conditions = this.Meta.WPFProperties.Where(p => p.ManagedProperty != null)
                .Select(p => (p.ManagedProperty, Value: this.Current.GetProperty(p.ManagedProperty)))
                .Where(c => c.Value != null && !(c.Value is string s && s.Length == 0) && !Equals(c.Value, DefaultOf(c.ManagedProperty.PropertyType)))
                .ToList();
            if (this.DataProvider != null)
            {
                // A Criteria entity is passed as it is, and the collected conditions are not used.
                if (this.Current is Criteria) return this.DataProvider(this.Current);
                var criteria = new CYVIVO.ObjectModel.CriteriaQuery(this.EntityType);
                foreach (var c in conditions) criteria[c.ManagedProperty.Name] = c.Value;
                // Date ranges with at least one end set are added under their property's name.
                foreach (var range in this.DateRanges.Where(r => r.Key.ManagedProperty != null && (r.Value.BeginValue != null || r.Value.EndValue != null)))
                    criteria[range.Key.ManagedProperty.Name] = range.Value;
                return this.DataProvider(criteria);
            }
            var all = RepositoryFactory.Find(this.EntityType).GetAll();
            // Filtering is skipped only when there are no conditions and no registered ranges.
            if (conditions.Count == 0 && this.DateRanges.Count == 0) return all;
            var result = EntityList.CreateList(this.EntityType);
            foreach (Entity entity in all)
                if (conditions.All(c => Matches(entity.GetProperty(c.ManagedProperty), c.Value)) && this.InDateRanges(entity)) result.Add(entity);
            return result;
        }

        /// <summary>
        /// A value type yields its default instance, so int gives 0; a reference type gives null.
        /// </summary>
        private static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        /// <summary>
        /// Strings match case-insensitively as substrings, so ab matches CAB. A null value becomes
        /// empty and never matches. Other values are compared with Equals.
        /// </summary>
        private static bool Matches(object value, object condition)
            => condition is string text ? (value as string ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 : Equals(value, condition);

        protected override FrameworkElement CreateControl()
        {
            // The form is built over all of the view's properties, with Current as its data.
            _host.Content = FormLayout.Create(this, this.Meta.WPFProperties, this.Current);
            return _host;
        }
    }
}
