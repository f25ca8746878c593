using System;
using System.Xml.Linq;
using CYVIVO;
namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// XElement 扩展
    /// </summary>
    static class XElementExtension
    {
        
        /// <summary>
        /// 获取指定类型的属性值
        /// </summary>
        /// <typeparam name="T">属性类型</typeparam>
        /// <param name="xelement">XElement</param>
        /// <param name="name">属性名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>指定类型的属性值</returns>
        internal static T GetAttributeValue<T>(this XElement xelement, string name, T defaultValue)
        {
            // Returns defaultValue when the attribute is absent or when ConvertTo falls back to
            // it.
            var attribute = xelement.Attribute(XName.Get(name));

            if (attribute != null)
                return attribute.Value.ConvertTo<T>(defaultValue, true);

            return defaultValue;
        }

    }
}
