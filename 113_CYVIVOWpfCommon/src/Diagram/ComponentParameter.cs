/*
 * Presents an input's bindings to a property grid. As a custom type descriptor, its properties
 * mirror the input's browsable, writable properties, but each is a string stored in Bindings
 * instead of a value on the input. Editing one in the grid therefore changes which output key
 * feeds that input property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 组件输入的参数：输入的每个属性接到的输出（键为“输出属性名:输出组件类型名”）。属性表格按输入的属性名
    /// 绑定它（InputPropertyEditor），所以它按输入的属性给出同名的文本属性。
    /// </summary>
    public class ComponentParameter : CustomTypeDescriptor
    {
        public ComponentParameter(IComponentInput input)
        {
            Input = input;
            Bindings = new Dictionary<string, string>();
        }

        public IComponentInput Input { get; }

        /// <summary>
        /// 输入属性名 → 输出键。
        /// </summary>
        public Dictionary<string, string> Bindings { get; }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Properties come from the input's runtime type; for a proxy, that includes those
            // declared on the class it derives from.
            var properties = TypeDescriptor.GetProperties(Input.GetType()).OfType<PropertyDescriptor>()
                .Where(p => p.IsBrowsable && !p.IsReadOnly)
                .Select(p => (PropertyDescriptor)new BindingDescriptor(p));
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The grid receives this object as the owner, so every BindingDescriptor call gets a
            // ComponentParameter, matching its casts.
            return this;
        }

        private class BindingDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor _input;

            public BindingDescriptor(PropertyDescriptor input) : base(input)
            {
                _input = input;
            }

            public override Type ComponentType => typeof(ComponentParameter);
            public override bool IsReadOnly => false;
            /// <summary>
            /// Each binding is edited as text whatever the input property's own type, because what
            /// is stored is an output key.
            /// </summary>
            public override Type PropertyType => typeof(string);
            public override bool CanResetValue(object component) => true;
            public override bool ShouldSerializeValue(object component) => false;

            public override object GetValue(object component)
            {
                ((ComponentParameter)component).Bindings.TryGetValue(Name, out var key);
                return key;
            }

            public override void SetValue(object component, object value)
            {
                var bindings = ((ComponentParameter)component).Bindings;
                // Null or an empty string (also what ResetValue passes) removes the binding
                // instead of storing an empty key.
                if (value is string key && key.Length > 0)
                    bindings[Name] = key;
                else
                    bindings.Remove(Name);
                // Notifies handlers registered through AddValueChanged so the grid can refresh
                // after an edit.
                OnValueChanged(component, EventArgs.Empty);
            }

            public override void ResetValue(object component)
            {
                SetValue(component, null);
            }
        }
    }
}
