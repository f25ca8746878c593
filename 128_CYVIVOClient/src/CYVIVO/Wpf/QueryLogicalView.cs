using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 查询视图：列表视图上方的查询条件（Current 是一个实体，其中填了值的、在查询视图中的属性为条件），
    /// 查询命令（QueryViewCommand）在它上面执行；TryExecuteQuery 按条件为结果视图（列表视图）加载数据。
    /// </summary>
    public partial class QueryLogicalView : LogicalView
    {
        private readonly System.Windows.Controls.ContentControl _host = new System.Windows.Controls.ContentControl();

        public QueryLogicalView(WPFEntityViewMeta meta) : base(meta)
        {
            this.Current = (Entity)Activator.CreateInstance(meta.EntityType, true);
            this.Data = this.Current;
        }

        /// <summary>结果视图（列表视图）</summary>
        public ListLogicalView ResultView { get; internal set; }

        /// <summary>按条件取数（为空时按条件的属性值在实体的全部数据中筛选）</summary>
        public Func<Entity, object> DataProvider { get; set; }

        /// <summary>查询之前（可取消）</summary>
        public event CancelEventHandler Querying;

        /// <summary>
        /// 按条件为结果视图加载数据；查询被取消时为假
        /// </summary>
        public bool TryExecuteQuery()
        {
            var args = new CancelEventArgs();
            this.Querying?.Invoke(this, args);
            if (args.Cancel) return false;
            this.ResultView?.DataLoader.LoadDataAsync(this.Query);
            return true;
        }

        /// <summary>按条件取数</summary>
        public object Query()
        {
            if (this.DataProvider != null) return this.DataProvider(this.Current);
            var all = RepositoryFactory.Find(this.EntityType).GetAll();
            var conditions = this.Meta.WPFProperties.Where(p => p.ManagedProperty != null)
                .Select(p => (p.ManagedProperty, Value: this.Current.GetProperty(p.ManagedProperty)))
                .Where(c => c.Value != null && !(c.Value is string s && s.Length == 0) && !Equals(c.Value, DefaultOf(c.ManagedProperty.PropertyType)))
                .ToList();
            if (conditions.Count == 0 && this.DateRanges.Count == 0) return all;
            var result = EntityList.CreateList(this.EntityType);
            foreach (Entity entity in all)
                if (conditions.All(c => Matches(entity.GetProperty(c.ManagedProperty), c.Value)) && this.InDateRanges(entity)) result.Add(entity);
            return result;
        }

        private static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        private static bool Matches(object value, object condition)
            => condition is string text ? (value as string ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 : Equals(value, condition);

        protected override FrameworkElement CreateControl()
        {
            _host.Content = FormLayout.Create(this, this.Meta.WPFProperties, this.Current);
            return _host;
        }
    }
}
