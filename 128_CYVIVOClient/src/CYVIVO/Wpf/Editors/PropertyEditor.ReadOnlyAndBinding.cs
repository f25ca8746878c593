using System.Windows;
using System.Windows.Data;

namespace CYVIVO.Wpf.Editors
{
    public abstract partial class PropertyEditor
    {
        /// <summary>
        /// 只读时控件的设置：属性只读（元数据或视图只读）时，把 <paramref name="element"/> 的 <paramref name="property"/>
        /// 设为 <paramref name="readOnlyValue"/>（如 IsEnabled 为 false、IsReadOnly 为 true）
        /// </summary>
        protected void AddReadOnlyComponent(DependencyObject element, DependencyProperty property, object readOnlyValue)
        {
            if (this.IsReadOnly) element.SetValue(property, readOnlyValue);
        }

        /// <summary>
        /// 到实体属性（XPath 或属性名）的绑定，模式为 <paramref name="mode"/>（编辑器的控件以它显示属性值的其它方面，如颜色、提示）
        /// </summary>
        protected Binding CreateBinding(BindingMode mode)
            => new Binding(this.Meta.XPath ?? this.Meta.Name) { Mode = mode };
    }
}
