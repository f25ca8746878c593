/*
 * Stores managed-property values per instance in a dictionary keyed by the property object, which
 * is created on first use. Typed, untyped and by-name get and set are built on top of it. A read
 * falls back to the property's default when nothing is stored. SetProperty coerces the value to
 * the property type, stores it, and only when the new value differs from the previous effective
 * value raises the change chain: property callback, then OnPropertyChanged(e), then
 * ManagedPropertyChanged, then PropertyChanged. LoadProperty and WriteValue write the dictionary
 * directly, with no comparison and no events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 拥有托管属性的对象：保存各属性的值，值改变时发出通知。
    /// </summary>
    [Serializable]
    public abstract partial class ManagedPropertyObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Not serialized, so after deserialization the field is null and the Values getter starts
        /// a new empty dictionary; every property then reads its default again.
        /// </summary>
        [NonSerialized]
        private Dictionary<IManagedProperty, object> _values;

        /// <summary>
        /// Applied to the event's field so the subscribers are not serialized along with the
        /// object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 托管属性值变更事件（发生在 OnPropertyChanged 中）。
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<ManagedPropertyChangedEventArgs> ManagedPropertyChanged;

        internal Dictionary<IManagedProperty, object> Values
        {
            // Created on first access, so an object that never stores a value never allocates a
            // dictionary.
            get { return _values ?? (_values = new Dictionary<IManagedProperty, object>()); }
        }

        /// <summary>
        /// 本对象类型上注册的托管属性的容器。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public ManagedPropertyContainer PropertyContainer
        {
            // Resolved from the runtime type on each call, so an instance of a derived class gets
            // the derived type's container.
            get { return ManagedPropertyContainer.For(this.GetType()); }
        }

        /// <summary>
        /// 本对象的所有托管属性（含基类与扩展属性）。
        /// </summary>
        public IReadOnlyList<IManagedProperty> GetRegisteredProperties()
        {
            return ManagedPropertyRepository.GetProperties(this.GetType());
        }

        /// <summary>
        /// 属性是否已有值（而非默认值）。
        /// </summary>
        public bool FieldExists(IManagedProperty property)
        {
            return this.Values.ContainsKey(property);
        }

        /// <summary>
        /// 读取保存的值，没有值时返回默认值。
        /// </summary>
        protected internal object ReadValue(IManagedProperty property)
        {
            object value;
            // A stored null counts as a value and is returned as null; only a missing key falls
            // back to GetDefaultValue.
            if (this.Values.TryGetValue(property, out value)) return value;
            return property.GetDefaultValue(this);
        }

        /// <summary>
        /// 直接写入值，不做变更比较也不发事件。
        /// </summary>
        protected internal void WriteValue(IManagedProperty property, object value)
        {
            this.Values[property] = value;
        }

        /// <summary>
        /// 清除保存的值，恢复为默认值。
        /// </summary>
        public void ResetProperty(IManagedProperty property)
        {
            // Removing a key that is not there does nothing, and no change event is raised here
            // even when the effective value changes.
            this.Values.Remove(property);
        }

        /// <summary>
        /// 读取属性值。
        /// </summary>
        public virtual object GetProperty(IManagedProperty property)
        {
            if (property == null) throw new ArgumentNullException("property");
            return this.ReadValue(property);
        }

        /// <summary>
        /// 按名称读取属性值。
        /// </summary>
        public object GetProperty(string propertyName)
        {
            var p = ManagedPropertyRepository.Find(this.GetType(), propertyName);
            if (p == null) throw new InvalidOperationException(string.Format("类型 {0} 没有属性 {1}。", this.GetType().Name, propertyName));
            return this.GetProperty(p);
        }

        /// <summary>
        /// 读取强类型的属性值。
        /// </summary>
        public T GetProperty<T>(Property<T> property)
        {
            return ConvertValue<T>(this.GetProperty((IManagedProperty)property));
        }

        /// <summary>
        /// 设置属性值，值改变时发出变更通知。
        /// </summary>
        public virtual object SetProperty(IManagedProperty property, object value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            if (property == null) throw new ArgumentNullException("property");
            // 视图属性、只读属性也可以被赋值：赋的值覆盖算出的值（视图属性在其引用改变时恢复为沿路径读取）。
            value = CoerceValue(property.PropertyType, value);
            var old = this.ReadValue(property);
            // Returns early only when the value is equal to the old one and is already stored.
            // Example: an unset property whose default is 0, set to 0, is stored (so FieldExists
            // becomes true) but raises nothing; set to 5, it is stored and raises 0 to 5.
            if (object.Equals(old, value) && this.Values.ContainsKey(property)) return value;
            this.Values[property] = value;
            if (!object.Equals(old, value))
            {
                this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(property, old, value, source));
            }
            return value;
        }

        /// <summary>
        /// 设置强类型的属性值。
        /// </summary>
        public void SetProperty<T>(Property<T> property, T value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            this.SetProperty((IManagedProperty)property, (object)value, source);
        }

        /// <summary>
        /// 按名称设置属性值。
        /// </summary>
        public void SetProperty(string propertyName, object value)
        {
            var p = ManagedPropertyRepository.Find(this.GetType(), propertyName);
            if (p == null) throw new InvalidOperationException(string.Format("类型 {0} 没有属性 {1}。", this.GetType().Name, propertyName));
            this.SetProperty(p, value);
        }

        /// <summary>
        /// 加载属性值（例如从数据库读出时）：不发变更通知，也不改变实体状态。
        /// </summary>
        public virtual void LoadProperty(IManagedProperty property, object value)
        {
            this.Values[property] = CoerceValue(property.PropertyType, value);
        }

        /// <summary>
        /// 发出属性变更：先调用 OnPropertyChanged，再通知 INotifyPropertyChanged 的订阅者。
        /// </summary>
        protected void RaisePropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // Order of notification: the property's own callback, then the subclass's
            // OnPropertyChanged(e), then ManagedPropertyChanged subscribers, and PropertyChanged
            // last. Anything the earlier steps change is therefore already in place when bindings
            // are notified.
            var cb = e.Property as IPropertyChangedCallbackOwner;
            if (cb != null) cb.OnValueChanged(this, e);
            this.OnPropertyChanged(e);
            var h = this.ManagedPropertyChanged;
            if (h != null) h(this, e);
            this.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// 托管属性值已变更。子类可重写以联动其它属性。
        /// </summary>
        protected virtual void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 通知某个属性已变更（INotifyPropertyChanged）。
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local before the null check, so an unsubscribe between the check and the
            // call cannot leave a null delegate to invoke.
            var h = this.PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 将任意值转换为目标类型（数值类型之间、可空类型、枚举）。
        /// </summary>
        internal static object CoerceValue(Type type, object value)
        {
            // Null values, and values already of the target type, pass through unchanged; a null
            // type turns coercion off.
            if (value == null || type == null) return value;
            if (type.IsInstanceOfType(value)) return value;
            // A Nullable target is converted to its underlying type, e.g. int? with "42" becomes
            // the int 42.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // DBNull becomes null, except for an object target, which has already accepted it
            // above.
            if (value is DBNull) return null;
            try
            {
                if (target.IsEnum)
                {
                    // Strings are parsed by member name, ignoring case.
                    if (value is string) return Enum.Parse(target, (string)value, true);
                    // Numeric input is first converted to the enum's underlying type, e.g. a long
                    // 2 for an int-based enum becomes int 2, then turned into the enum value 2.
                    return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target)));
                }
                if (target == typeof(Guid) && value is string) return Guid.Parse((string)value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    // An empty string for a non-string target becomes null instead of raising a
                    // FormatException.
                    if (value is string && ((string)value).Length == 0 && target != typeof(string)) return null;
                    // InvariantCulture makes "1.5" convert the same way whatever the thread's
                    // culture is.
                    return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            // When conversion fails, or the pair of types is not handled, the original value is
            // returned unchanged. The stored value can therefore have a type other than the
            // property's.
            return value;
        }

        internal static T ConvertValue<T>(object value)
        {
            // Null, or a value that still does not fit T after coercion, gives default(T) rather
            // than throwing; e.g. "abc" read as int gives 0.
            if (value == null) return default(T);
            if (value is T) return (T)value;
            var converted = CoerceValue(typeof(T), value);
            if (converted is T) return (T)converted;
            return default(T);
        }
    }
}
