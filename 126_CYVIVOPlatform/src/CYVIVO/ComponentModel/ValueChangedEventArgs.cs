/*
 * Carries the name of a changed property and its new value as the arguments of a change event.
 */
using System;

namespace CYVIVO.ComponentModel
{
    /// <summary>
    /// 一个属性的值改变了：属性名和新值。
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }

        public object Value { get; }
    }
}
