/*
 * Base for a component's settings panel. Its browsable, writable properties whose converters go to
 * and from string are saved as a JSON object of name to invariant text, and read back the same
 * way. Item links back to the owning component and is set by ComponentItem.UseProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 组件的属性面板：属性表格编辑它的可见属性，布局保存时它们按各自类型的转换器存成文本。
    /// </summary>
    public class ComponentProperty : INotifyPropertyChanged
    {
        [Browsable(false)]
        public ComponentItem Item { get; internal set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private IEnumerable<PropertyDescriptor> StoredProperties()
        {
            // A property whose converter cannot handle string in both directions is left out of
            // both saving and loading.
            return TypeDescriptor.GetProperties(this).OfType<PropertyDescriptor>()
                .Where(p => p.IsBrowsable && !p.IsReadOnly && p.Converter.CanConvertTo(typeof(string)) && p.Converter.CanConvertFrom(typeof(string)));
        }

        internal string Serialize()
        {
            var values = new Dictionary<string, string>();
            foreach (var pd in StoredProperties())
            {
                try
                {
                    // Invariant conversion keeps saved numbers and dates readable under any
                    // culture.
                    values[pd.Name] = pd.Converter.ConvertToInvariantString(pd.GetValue(this));
                }
                catch (Exception)
                {
                    // 读不出的属性（如控件内容还是空的）不存。
                }
            }
            return JsonConvert.SerializeObject(values);
        }

        internal void Deserialize(string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            var values = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            foreach (var pd in StoredProperties())
            {
                // Names absent from the saved text, or saved as null, leave the current value
                // unchanged; conversion exceptions here are not caught.
                if (values.TryGetValue(pd.Name, out var text) && text != null)
                    pd.SetValue(this, pd.Converter.ConvertFromInvariantString(text));
            }
        }
    }

    /// <summary>
    /// 某一种组件的属性面板，Item 即该组件。
    /// </summary>
    public class ComponentProperty<T> : ComponentProperty where T : ComponentItem
    {
        [Browsable(false)]
        public new T Item
        {
            get { return (T)base.Item; }
        }
    }
}
