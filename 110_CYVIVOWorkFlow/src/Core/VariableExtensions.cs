/*
 * Builds an instance of a class from workflow variables by matching each public property name to a
 * variable of the same name. This is the reverse of SetVariable in the activity base. Nullable
 * properties, enum properties and other types are each converted their own way, and IsNullableType
 * selects the nullable branch.
 */
using System;
using Elsa.Services.Models;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 工作流变量的扩展方法
    /// </summary>
    public static class VariableExtensions
    {
        /// <summary>
        /// 获取工作流定义的变量，并绑定到相应的实体class的相同属性上
        /// <para>注意，1.两者的属性名必须一致，注意大小写 2.在工作流定义器上定义的变量，未作绑定，无法生效</para>
        /// </summary>
        /// <typeparam name="T">class</typeparam>
        /// <param name="context">活动节点上下文，用于获取变量</param>
        /// <returns></returns>
        public static T GetCyvivoVariable<T>(this ActivityExecutionContext context) where T : class
        {
            Type type = typeof(T);
            // T needs a public parameterless constructor, or Activator.CreateInstance throws.
            T t = Activator.CreateInstance(type) as T;
            // Every public property needs a setter, because SetValue throws on get-only
            // properties.
            foreach (var property in type.GetProperties())
            {
                if (IsNullableType(property.PropertyType))//可空类型的特殊处理
                {
                    // A missing variable leaves a nullable property null rather than failing.
                    if (context.GetVariable(property.Name) == null)
                    {
                        property.SetValue(t, null);
                    }
                    else
                    {
                        var underlyingType = Nullable.GetUnderlyingType(property.PropertyType);
                        if (underlyingType.IsEnum)//可空枚举
                        {
                            // Enum.Parse takes a member name or a numeric string, for example "2",
                            // and the comparison is case-sensitive.
                            object enumValue = Enum.Parse(underlyingType, context.GetVariable(property.Name)?.ToString());
                            property.SetValue(t, enumValue);
                        }
                        else//可空常规
                        {
                            // Converts values such as a long 5 to 5 for an int? property. The
                            // value must implement IConvertible.
                            object newVariable = Convert.ChangeType(context.GetVariable(property.Name), underlyingType);
                            property.SetValue(t, newVariable);
                        }
                    }
                }
                else if (property.PropertyType.IsEnum)//枚举
                {
                    // A missing variable gives Enum.Parse a null string, and Enum.Parse throws on
                    // it.
                    object enumValue = Enum.Parse(property.PropertyType, context.GetVariable(property.Name)?.ToString());
                    property.SetValue(t, enumValue);
                }
                else//其他
                {
                    // The value is not converted here, so its runtime type must be assignable to
                    // the property type or SetValue throws.
                    object variable = context.GetVariable(property.Name);
                    property.SetValue(t, variable);
                }
            }
            return t;
        }

        /// <summary>
        /// 判断是否可为空类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNullableType(Type type)
        {
            // True only for Nullable<T> value types such as int?. Reference types such as string
            // return false and are handled by the last branch.
            if (type.IsGenericType)
            {
                Type genericTypeDefinition = type.GetGenericTypeDefinition();
                if (genericTypeDefinition != null && genericTypeDefinition == typeof(Nullable<>))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
