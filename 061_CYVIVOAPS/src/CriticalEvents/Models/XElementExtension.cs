/*
 * Adds a typed attribute reader to XElement, which the Deserialize methods use to fall back to a
 * default when an attribute is absent.
 */
using System;
using System.Xml.Linq;
namespace CYVIVO.APS.CriticalEvents.Models
{
    internal static class XElementExtension
    {
        /// <summary>
        /// 获取属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xelement">要获取值的XElement</param>
        /// <param name="name">Attribute名字</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static T GetAttributeValue<T>(this XElement xelement, string name, T defaultValue)
        {
            var attr = xelement.Attribute(XName.Get(name));
            // Text in an existing attribute goes through ConvertTo with the default and a true
            // flag; a missing attribute returns defaultValue as it is.
            return attr != null ? attr.Value.ConvertTo(defaultValue, true) : defaultValue;
        }
    }
}
