/*
 * Base for a component's output object. As a ComponentProxy proxy, each property set becomes a
 * ValueChanged event carrying the property name and new value, which ComponentArguments uses to
 * push the value into bound inputs.
 */
using System;
using System.ComponentModel;
using CYVIVO.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 组件的输出：它的 virtual 属性赋值时发出 ValueChanged，接到它的输入随之更新（见 ComponentArguments）。
    /// </summary>
    public class ComponentOutput<T> : IComponentOutput, IPropertySetNotifier where T : ComponentItem
    {
        [Browsable(false)]
        public T Item { get; private set; }

        ComponentItem IComponentOutput.Item
        {
            get { return Item; }
            set { Item = (T)value; }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        void IPropertySetNotifier.OnPropertySet(string propertyName, object value)
        {
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(propertyName, value));
        }
    }
}
