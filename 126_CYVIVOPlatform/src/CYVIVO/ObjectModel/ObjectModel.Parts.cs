/*
 * Defines query and mapping helpers: a decimal range with nullable ends that notifies on each
 * assignment, and two marker attributes for CLR properties. One attribute names the
 * managed-property field a property maps to; the other asks for the property to be validated
 * whether or not it changed. None of these types reads or enforces what it holds.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 数值范围（两端包含，任一端可为空），查询条件用
    /// </summary>
    [Serializable]
    public class NumberRange : INotifyPropertyChanged
    {
        private decimal? _beginValue;
        private decimal? _endValue;

        /// <summary>
        /// Leaves both ends null, which is a range open on both sides.
        /// </summary>
        public NumberRange() { }

        /// <summary>
        /// Writes the fields directly, so construction raises no PropertyChanged. Nothing checks
        /// that beginValue is at most endValue.
        /// </summary>
        public NumberRange(decimal? beginValue, decimal? endValue)
        {
            _beginValue = beginValue;
            _endValue = endValue;
        }

        /// <summary>
        /// Marked NonSerialized so that subscribers are not serialized along with the range.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 开始值
        /// </summary>
        public decimal? BeginValue
        {
            get => _beginValue;
            // Raises the event on every assignment, even when the new value equals the old one;
            // EndValue behaves the same way.
            set { _beginValue = value; this.OnPropertyChanged(nameof(BeginValue)); }
        }

        /// <summary>
        /// 结束值
        /// </summary>
        public decimal? EndValue
        {
            get => _endValue;
            set { _endValue = value; this.OnPropertyChanged(nameof(EndValue)); }
        }

        protected virtual void OnPropertyChanged(string propertyName)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// 标记 CLR 属性对应的托管属性（按托管属性字段名）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MapAttribute : Attribute
    {
        /// <summary>
        /// Stores the field name exactly as given. Null or a name with no matching field is
        /// accepted here.
        /// </summary>
        public MapAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// 托管属性字段名（如 YearProperty）
        /// </summary>
        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// 属性无论是否变更都参与校验
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class AlwaysValidateAttribute : Attribute
    {
    }
}
