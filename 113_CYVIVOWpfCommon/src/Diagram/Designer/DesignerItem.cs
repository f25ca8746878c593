using System;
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
    }
}
