/*
 * Base for a component's input object. Built as a proxy by ComponentProxy, each property set is
 * reported through IPropertySetNotifier and turned into PropertyChanged, so the owning component
 * can react to values written by ComponentArguments.
 */
using System.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 组件的输入：它的 virtual 属性由接到的其它组件的输出赋值（见 ComponentArguments），赋值时发出 PropertyChanged。
    /// </summary>
    public class ComponentInput<T> : IComponentInput, INotifyPropertyChanged, IPropertySetNotifier where T : ComponentItem
    {
        [Browsable(false)]
        public T Item { get; private set; }

        ComponentItem IComponentInput.Item
        {
            get { return Item; }
            // The cast throws InvalidCastException if a component of another type is assigned.
            set { Item = (T)value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        void IPropertySetNotifier.OnPropertySet(string propertyName, object value)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
