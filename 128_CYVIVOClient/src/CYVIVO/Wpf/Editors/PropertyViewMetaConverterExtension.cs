/*
 * Supplies the display converter for a property's binding. Enum properties, nullable ones
 * included, get a shared converter that turns the value into its label through EnumViewModel. All
 * other properties get null, meaning no conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CYVIVO.MetaModel.View;
using CYVIVO.Utils;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 属性视图元数据的显示转换（编辑器绑定时用）
    /// </summary>
    public static class PropertyViewMetaConverterExtension
    {
        /// <summary>属性值显示时的转换：枚举显示为标签，其它属性不转换（为空）</summary>
        public static IValueConverter GetValueConverter(this EntityPropertyViewMeta meta)
        {
            // With a null PropertyType the unwrap sees typeof(object), yields null, and falls back
            // to the null type, so no converter is returned.
            var type = Nullable.GetUnderlyingType(meta.PropertyType ?? typeof(object)) ?? meta.PropertyType;
            return type != null && type.IsEnum ? EnumLabelConverter.Instance : null;
        }

        private sealed class EnumLabelConverter : IValueConverter
        {
            /// <summary>
            /// One stateless instance is shared by every enum binding.
            /// </summary>
            public static readonly EnumLabelConverter Instance = new EnumLabelConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => EnumViewModel.EnumToLabel(value);

            /// <summary>
            /// Binding.DoNothing means a target change never flows back through this converter, so
            /// the source keeps its value.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
        }
    }
}
