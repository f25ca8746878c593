/*
 * Describes one child list in a desktop client view: either an entity's list property, or an extra
 * list of another entity type whose data comes from a loader delegate. The entity view creates
 * these, and the setters below return the same instance so one child list can be configured in a
 * single chain. ChildShowInWhere is a flags enum, so places combine with bitwise OR; note that All
 * is List | Details, which is 3, so it leaves out Tab (4). WPFDetailPropertyGroup is a labeled
 * group of detail-view properties. Its name list and its metadata list are appended together by
 * the entity view, so their entries stay in insertion order.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 子列表在哪里显示
    /// </summary>
    [Flags]
    public enum ChildShowInWhere
    {
        /// <summary>不显示</summary>
        Hide = 0,
        /// <summary>列表视图下方</summary>
        List = 1,
        /// <summary>明细视图中</summary>
        Details = 2,
        /// <summary>明细视图的页签中</summary>
        Tab = 4,
        /// <summary>所有地方</summary>
        All = List | Details,

        // 调用方使用的同义名
        InList = List, ListView = List, Grid = List, DetailView = Details,
        /// <summary>
        /// These aliases share the value of List or Details rather than adding new bits, so any of
        /// them compares equal to the member it aliases.
        /// </summary>
        ListEditor = List,
        上下布局 = List, 行内 = List,
    }

    /// <summary>
    /// 桌面客户端视图中的一个子列表：实体的列表属性，或附加的另一种实体的列表（由加载方法取数）
    /// </summary>
    public partial class WPFChildrenPropertyViewMeta : ChildrenPropertyViewMeta
    {
        /// <summary>名称（列表属性名，附加的子列表为实体类型名）</summary>
        public string Name { get; set; }

        /// <summary>子列表中实体的类型</summary>
        public Type ChildType { get; set; }

        /// <summary>附加的子列表按当前实体加载数据</summary>
        public Func<ChildDataArgs, object> DataLoader { get; set; }

        /// <summary>是否按页加载（加载方法的参数是 ChildPagingDataArgs）</summary>
        public bool IsPaging { get; set; }

        /// <summary>是否以明细视图显示（加载方法返回一个实体）</summary>
        public bool IsDetail { get; set; }

        /// <summary>在哪里显示</summary>
        public ChildShowInWhere ShowInWhere { get; set; } = ChildShowInWhere.All;

        /// <summary>只读</summary>
        public WPFChildrenPropertyViewMeta Readonly(bool value = true)
        {
            this.IsReadonly = value;
            return this;
        }

        /// <summary>标签</summary>
        public WPFChildrenPropertyViewMeta HasLabel(string label)
        {
            this.Label = label;
            return this;
        }

        /// <summary>使用的视图组</summary>
        public WPFChildrenPropertyViewMeta UseViewGroup(string viewGroup)
        {
            this.ViewGroup = viewGroup;
            return this;
        }

        /// <summary>在哪里显示</summary>
        public WPFChildrenPropertyViewMeta Show(ChildShowInWhere where = ChildShowInWhere.All)
        {
            this.ShowInWhere = where;
            // IsVisible is false only for Hide (0); any other combination, including Tab alone,
            // counts as visible. Show() with no argument shows the list everywhere.
            this.IsVisible = where != ChildShowInWhere.Hide;
            return this;
        }

        /// <summary>
        /// Shows Label, or Name when Label is null.
        /// </summary>
        public override string ToString() => this.Label ?? this.Name;
    }

    /// <summary>
    /// 明细视图中属性的一个分组
    /// </summary>
    public class WPFDetailPropertyGroup
    {
        /// <summary>分组的标签</summary>
        public string GroupLabel { get; set; }

        /// <summary>分组中的列数（为空时用视图的列数）</summary>
        public int? DetailColumnCount { get; set; }

        /// <summary>是否可以折叠</summary>
        public bool Collapsable { get; set; }

        /// <summary>分组中的属性（按加入的顺序）</summary>
        public System.Collections.Generic.List<string> PropertyNames { get; } = new System.Collections.Generic.List<string>();

        /// <summary>分组中的属性的元数据（按加入的顺序）</summary>
        public System.Collections.Generic.List<WPFEntityPropertyViewMeta> Properties { get; } = new System.Collections.Generic.List<WPFEntityPropertyViewMeta>();

        /// <summary>
        /// A group is displayed by its label.
        /// </summary>
        public override string ToString() => this.GroupLabel;
    }
}
