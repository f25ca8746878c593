/*
 * Describes one view to build: entity type, view group, kind, and for a child block the children
 * property that ties it to the parent view's current entity.
 */
using System;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面中的一块：一个实体类型在一个视图组中的视图（按 BlockType 为列表、明细或查询条件视图）
    /// </summary>
    public class Block
    {
        public Block(Type entityType, string viewGroup = null)
        {
            this.EntityType = entityType ?? throw new ArgumentNullException(nameof(entityType));
            this.ViewGroup = viewGroup;
        }

        /// <summary>实体类型</summary>
        public Type EntityType { get; }

        /// <summary>视图组</summary>
        public string ViewGroup { get; set; }

        /// <summary>视图的种类</summary>
        public BlockType BlockType { get; set; }

        /// <summary>子块所在的子列表（主块视图元数据中的），视图随主视图的当前实体加载</summary>
        public WPFChildrenPropertyViewMeta ChildrenProperty { get; set; }

        /// <summary>
        /// E.g. a List block of Order in "ListView" prints List&lt;Order.ListView&gt;; a null group
        /// prints nothing after the dot.
        /// </summary>
        public override string ToString() => this.BlockType + "<" + this.EntityType.Name + "." + this.ViewGroup + ">";
    }
}
