/*
 * Finds the list-valued properties of an entity type by reading every static field whose type
 * implements IListProperty across the type's hierarchy, and caches the result per controller
 * instance.
 */
using CYVIVO.Configuration;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Reflection;
using CYVIVO.Domain;

namespace CYVIVO.Common.Prints
{
    [IgnoreProxy]
    public class PrintableController : DomainController
    {
        private Dictionary<Type, List<IListProperty>> listPropertyDic = new Dictionary<Type, List<IListProperty>>();
        private IList<IListProperty> GetDicListProperty(Type type)
        {
            if (!listPropertyDic.ContainsKey(type))
            {
                listPropertyDic.Add(type, new List<IListProperty>());
            }
            return listPropertyDic[type];
        }
        /// <summary>
        /// 获取所有指定类型的所有打印数据纵向集属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual IEnumerable<IListProperty> GetListManagedPropertys(Type type)
        {
            var properties = GetDicListProperty(type);
            // An empty cached list means not yet filled, so a type that declares no list
            // properties is rescanned on each call.
            if (properties.Count() > 0) return properties;
            #region 反射获取属性
            var typeHierarchy = type.GetHierarchy();
            // Public and non-public static fields are read with a null target. Fields holding null
            // are skipped, and a property reached through more than one field is added again.
            foreach (var item in typeHierarchy.SelectMany(p => p.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)).Where(p => typeof(IListProperty).IsAssignableFrom(p.FieldType)).ToList())
            {
                var property = item.GetValue(null) as IListProperty;
                if (property != null)
                {
                    properties.Add(property);
                }
            }
            #endregion
            return properties;
        }
    }
}
