/*
 * A content control that wraps one component on the canvas and holds its identity, group
 * membership, and selection and lock flags, while the canvas keeps its position, size and z-order.
 * An attached property lets a component supply its own drag-thumb template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    /// <summary>
    /// 画布上的一项：包着一个组件（Content），有自己的 Id、所属组合和选中、锁定状态；位置、大小和层次在画布上。
    /// </summary>
    public class DesignerItem : ContentControl, ISelectable, IGroupable
    {
        public DesignerItem(Guid id)
        {
            // Passing a saved id keeps the item's identity across save and load; the parameterless
            // constructor creates a new one.
            ID = id;
        }

        public DesignerItem() : this(Guid.NewGuid())
        {
        }

        public Guid ID { get; }

        public Guid ParentID { get; set; }

        public bool IsGroup { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// 锁定的项不随拖动移动、缩放。
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// 组件上设置的拖动把手的模板（附加属性；没有时拖动把手用自己的模板）
        /// </summary>
        public static readonly DependencyProperty DragThumbTemplateProperty =
            DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public static ControlTemplate GetDragThumbTemplate(UIElement element) => (ControlTemplate)element.GetValue(DragThumbTemplateProperty);

        public static void SetDragThumbTemplate(UIElement element, ControlTemplate value) => element.SetValue(DragThumbTemplateProperty, value);
    }
}
