using System.Windows.Data;

namespace CYVIVO.Wpf.Editors
{
    public abstract partial class PropertyEditor
    {
        /// <summary>
        /// 控件到实体属性（XPath 或属性名）的绑定（ResetBinding 用它）：只读时单向，否则双向；编辑器可以换成自己的绑定
        /// </summary>
        protected virtual Binding CreateBinding()
            => new Binding(this.Meta.XPath ?? this.Meta.Name)
            {
                Mode = this.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                UpdateSourceTrigger = this.RaisePropertyChangeEvents ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.LostFocus,
                ValidatesOnDataErrors = true
            };
    }
}
