/*
 * A view-model that holds a string key and a string value, both stored as registered managed
 * properties so the framework can track and bind them. It can be created empty, with a key alone,
 * or with both.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Common.Editors.ViewModels
{
    [Serializable]
    [Label("String键值ViewModel")]
    [RootEntity]
    public class StringKeyValueViewModel : ViewModel
    {
        public StringKeyValueViewModel()
        {

        }
        /// <summary>
        /// With only a key given, the value is set to the same text, so the shown value equals the
        /// key.
        /// </summary>
        public StringKeyValueViewModel(string key)
        {
            Key = key;
            Value = key;
        }
        public StringKeyValueViewModel(string key, string value)
        {
            Key = key;
            Value = value;
        }
        #region 属性代码区


        /// <summary>
        /// 键
        /// </summary>
        [Label("键")]
        public static readonly Property<string> KeyProperty = P<StringKeyValueViewModel>.Register(item => item.Key);
        /// <summary>
        /// 键
        /// </summary>
        public string Key
        {
            // Reads and writes go through the registered property rather than a backing field.
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<StringKeyValueViewModel>.Register(item => item.Value);
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }




        #endregion

    }
}
