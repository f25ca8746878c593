/*
 * Looks up an attach property by its definition's Code and converts its string Value to V,
 * throwing when no property has that code.
 */
using CYVIVO.Domain;
using System;
using System.Linq;

namespace CYVIVO.Common.AttachPropertys
{
    [Serializable]
    public class AttachPropertyList<T> : EntityList<T> where T : AttachProperty
    {
        public virtual V GetValue<V>(string code)
        {
            var property = this.OfType<T>().FirstOrDefault(p => p.AttachPropertyDefinition.Code == code);
            if (property == null)
                throw new NullReferenceException("找不到扩展属性{0}".FormatArgs(code));
            return property.Value.ConvertTo<V>();
        }
    }
}
