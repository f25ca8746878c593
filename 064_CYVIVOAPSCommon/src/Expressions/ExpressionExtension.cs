/*
 * Converts text into a value of a property's type. The PropertyInfo overload unwraps Nullable<T>
 * to its underlying type and passes it to the Type overload. That overload parses int, decimal,
 * float, DateTime and bool, parses enums, and passes strings through.
 */
using CYVIVO.APS.Common.Schedulings;
using System;

namespace CYVIVO.APS.Common.Expressions
{
    public static class ExpressionExtension
    {
        public static object GetValue(System.Reflection.PropertyInfo t1, string v)
        {
            object propertyValue = null;
            Type type = t1.PropertyType;
            // For an int? property the underlying int is parsed, so the caller gets a boxed int or
            // null.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GetGenericArguments()[0];
                propertyValue = GetValue(type, v);
            }
            else
            {

                propertyValue = GetValue(type, v);
            }
            return propertyValue;
        }
        public static object GetValue(Type type, string v)
        {
            // Unparsable text in the int, decimal, float, DateTime and bool branches gives null,
            // as does any type not listed here.
            object propertyValue = null;
            if (type == typeof(Int32))
            {
                int data = 0;
                // TryParse without a format provider uses the current culture, so decimal
                // separators and date formats depend on the running thread.
                if (Int32.TryParse(v, out data))
                    propertyValue = data;
            }
            if (type == typeof(Decimal))
            {
                Decimal data = 0; ;
                if (Decimal.TryParse(v, out data))
                    propertyValue = data;
            }
            if (type == typeof(Single))
            {
                Single data = 0;
                if (Single.TryParse(v, out data))
                    propertyValue = data;
            }
            if (type == typeof(DateTime))
            {
                DateTime data = DateTime.MinValue;
                if (DateTime.TryParse(v, out data))
                    propertyValue = data;
            }
            if (type == typeof(Boolean))
            {
                Boolean data = false;
                if (Boolean.TryParse(v, out data))
                    propertyValue = data;
            }
            if (type.IsEnum)
            {
                // Unlike the other branches, this one throws when v is neither a defined member
                // name nor a number, and it accepts numeric strings.
                propertyValue = Enum.Parse(type, v);
            }
            if (type == typeof(String))
            {
                propertyValue = v;
            }
            return propertyValue;
        }
    }
}
