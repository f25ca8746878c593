/*
 * Extends the printable base with the names of a bill's vertical, list-valued datasets.
 * GetListPropertys reads them through PrintableController from static list-property fields when
 * the entity type derives from DataEntity. For any other type it takes them from reflected
 * collection properties. The generic subclass fixes EntityType to its type argument.
 * BillPrintableAttribute ties a class to a printable type and rejects any type that lacks the
 * IBillPrintable interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Prints
{
    [Serializable]
    public abstract class BillPrintable : Printable, IBillPrintable
    {
        #region 属性
        /// <summary>
        /// 获取此实体打印时纵向数据集属性
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetListPropertys(Type type = null)
        {
            type = type ?? EntityType; 
            if (IsDataEntitySubclass(type))
            {
                // The same property name can come from more than one static field across the
                // hierarchy, so Distinct keeps each name once.
                return ((IServiceResolver)AppRuntime.Service).Resolve<PrintableController>().GetListManagedPropertys(type).Select(p => p.Name).Distinct();
            }
            List<string> properties = new List<string>();
            foreach (var prop in type.GetProperties().Where(p => p.PropertyType.Name != "String" && p.PropertyType.GetInterface(typeof(IEnumerable).Name) != null))
            {
                // Only generic collections whose first type argument is a non-string class count.
                // For example, List<OrderLine> Lines is kept, while List<int>, List<string> and
                // string[], which is not generic, are not.
                if (prop.PropertyType.IsGenericType)
                {
                    var subType = prop.PropertyType.GetGenericArguments().FirstOrDefault();
                    if (subType != null && subType.IsClass && subType.Name != "String")
                    {
                        properties.Add(prop.Name);
                    }
                }
            }

            return properties;
        }
        #endregion
    }

    public abstract class BillPrintable<TEntity> : BillPrintable
    {
        #region 属性
        /// <summary>
        /// 实体类型
        /// </summary>
        public override Type EntityType => typeof(TEntity);
        #endregion
    }

    /// <summary>
    /// 报表打印类属性指示符。指示打印类对应的实体类型。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BillPrintableAttribute : Attribute
    {
        #region
        public BillPrintableAttribute(Type type)
        {
            // This check runs when the attribute is built from metadata by reflection, not at
            // compile time, so a wrong type only fails once something reads the attribute.
            if (type.GetInterface(nameof(IBillPrintable)) == null)
            {
                throw new Exception("类型：{0} 必须实现接口：{1}".L10nFormat(type.FullName, nameof(IBillPrintable)));
            }

            this.PrintableType = type;
        }

        /// <summary>
        /// Printable实体类型
        /// </summary>
        public Type PrintableType { get; set; }

        #endregion
    }
}
