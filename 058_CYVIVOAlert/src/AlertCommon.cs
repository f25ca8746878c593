/*
 * Reads a public instance property from any object by name through reflection, for values whose
 * concrete type varies between callers.
 */
using System.Reflection;

namespace CYVIVO.Alert
{
    /// <summary>
    /// 预警的通用方法
    /// </summary>
    public static class AlertCommon
    {
        /// <summary>
        /// 按名称取对象的公共属性值（预警值的具体类型不同，按名称读取其中的数据）；对象为空或没有该属性时返回 null。
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="propertyName">属性名</param>
        public static object GetPropertyValue(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName)) return null;
            // Static and non-public properties are not matched, so they also yield null.
            var property = obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property == null ? null : property.GetValue(obj);
        }
    }
}
