/*
 * Stores property values in a per-instance dictionary keyed by property name, and raises
 * PropertyChanged when a setter stores a changed value. Subclass accessors call GetProperty and
 * SetProperty. CallerMemberName supplies the same key to both calls, so a property's getter and
 * setter share one entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ObjectModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 可通知属性变更的视图模型基类：属性值存放在按属性名索引的字典中，
    /// SetProperty 在值改变时引发 PropertyChanged。
    /// </summary>
    [Serializable]
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds one entry per property that has been set. Properties that were never set have no
        /// entry, and reading them yields default(T).
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// 属性值已改变
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 读取属性值；未设置过时为类型默认值
        /// </summary>
        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            // If the stored value is not a T, it is ignored rather than cast, so the getter
            // returns default(T) instead of throwing.
            if (propertyName != null && _values.TryGetValue(propertyName, out var value) && value is T typed)
            {
                return typed;
            }
            return default(T);
        }

        /// <summary>
        /// 设置属性值；值改变时引发 PropertyChanged
        /// </summary>
        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) return;
            // An entry that is not a T is compared as default(T). When there is no entry at all,
            // the value is stored and the event is raised even if it equals the default. For
            // example, a first SetProperty(0) on an unset int property still raises
            // PropertyChanged, although the getter already returned 0.
            if (_values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals(old is T o ? o : default(T), value))
            {
                return;
            }
            _values[propertyName] = value;
            // The event is raised only after the dictionary is updated, so handlers that call the
            // getter see the new value.
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 引发 PropertyChanged
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
