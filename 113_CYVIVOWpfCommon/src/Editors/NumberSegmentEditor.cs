/*
 * A lookup editor that binds the property to Selector.SelectedItem, so the selected object itself
 * is written to the property.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 编码段的选择：编码规则明细的编码段（引用实体属性）从编码段中选取，选中的编码段写入属性
    /// </summary>
    public class NumberSegmentEditor : LookUpEditor
    {
        public const string EditorName = "NumberSegmentEditor";

        protected override DependencyProperty BindingProperty() => Selector.SelectedItemProperty;
    }
}
