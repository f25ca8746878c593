/*
 * Base for print definitions that turn entities into separator-delimited text. EntityType selects
 * one of two paths: DataEntity subclasses are described through registered managed properties, and
 * any other type through public reflected properties. GetSimpleDatas supplies the main rows and
 * GetPropertys the flat column names. ConverterData writes each row by walking those same names in
 * order, so the two must agree on both order and filtering. Printed is an empty hook that
 * subclasses can use to act after printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Prints
{
    [Serializable]
    public abstract class Printable
    {
        #region 属性
        /// <summary>
        /// 服务容器：Context.Resolve&lt;T&gt;() 取控制器或服务
        /// </summary>
        protected static CYVIVO.Services.ServiceContainer Context => AppRuntime.Service;

        /// <summary>
        /// 实体类型
        /// </summary>
        public abstract Type EntityType { get; }

        private string name;
        /// <summary>
        /// 名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The name is cached after the first read. Because inherit is false, a DisplayName
                // on a base class is ignored, and a subclass without its own attribute falls back
                // to GetQualifiedName of its runtime type.
                return name ?? (name = GetType().GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>(false)?.DisplayName ?? GetType().GetQualifiedName());
            }
        }

        /// <summary>
        /// 数据集分隔符
        /// </summary>
        public virtual char Separator { get { return '|'; } }

        /// <summary>
        /// 是否为entity类型【非业务类】
        /// 有些业务在打印时用不到数据库数据，所以无需继承完整DataEntity。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected bool IsDataEntitySubclass(Type type)
        {
            // IsSubclassOf is false for DataEntity itself, so an EntityType of exactly DataEntity
            // takes the reflection path.
            return type.IsSubclassOf(typeof(DataEntity));
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取打印主数据集简单数据，默认从数据库查找。除非需要从实体组合数据，否则直接返回实体类型的空实现.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<object> GetSimpleDatas()
        {
            // The base always yields one element: either the controller's single entity, or a
            // blank instance when none is returned or the type is not a DataEntity.
            if (IsDataEntitySubclass(EntityType))
            {
                var datas = new List<object>();
                var entity = ((IServiceResolver)AppRuntime.Service).Resolve<PrintsController>().GetPrintableSimpleDatas(EntityType);
                if (entity != null)
                {
                    datas.Add(entity);
                    return datas;
                }
                else
                {
                    // Activator.CreateInstance needs a public parameterless constructor on
                    // EntityType and throws otherwise.
                    return CreateInstance();
                }
            }
            return CreateInstance();
        }

        private List<object> CreateInstance()
        {
            return new List<object>() { Activator.CreateInstance(EntityType) };
        }

        /// <summary>
        /// 获取打印数据集属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual IEnumerable<string> GetPropertys(Type type = null)
        {
            type = type ?? EntityType;
            if (IsDataEntitySubclass(type))
            {
                return GetManagedPropertys(type).Select(p => p.Name).Distinct();
            }
            List<string> properties = new List<string>();
            #region 扁平属性处理
            // Keeps value types, enums and string, and skips interface-typed and other class-typed
            // properties. For example, int Qty, string Code, List<Line> Lines and IUnit Unit give
            // Qty and Code.
            foreach (var prop in type.GetProperties())
            {
                if (prop.PropertyType.IsInterface)
                {
                    continue;
                }
                if (prop.PropertyType.IsClass && prop.PropertyType.Name != "String")
                {
                    continue;
                }
                properties.Add(prop.Name);
            }
            #endregion
            return properties.Distinct();
        }

        /// <summary>
        /// Per-instance cache of filtered managed properties by type. An empty list counts as not
        /// yet filled, so a type with no qualifying properties is scanned again on every call.
        /// </summary>
        private Dictionary<Type, List<IManagedProperty>> _managedPropertyDic = new Dictionary<Type, List<IManagedProperty>>();
        private IList<IManagedProperty> GetDicManagedProperty(Type type)
        {
            if (!_managedPropertyDic.ContainsKey(type))
            {
                _managedPropertyDic.Add(type, new List<IManagedProperty>());
            }
            return _managedPropertyDic[type];
        }
        /// <summary>
        /// 获取实体类型的所有可管理属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual IEnumerable<IManagedProperty> GetManagedPropertys(Type type)
        {
            var properties = GetDicManagedProperty(type);
            if (properties.Count() > 0) return properties;
            var tmp = CommonModel.Entities.Find(type);
            // Only writable properties survive, minus list and view properties, the three named
            // fields and reference-typed values other than string. Id is kept whatever its type.
            foreach (var item in tmp.ManagedProperties.GetProperties().Where(p => !p.IsReadOnly))
            {
                if (item is IListProperty || item is IViewProperty)
                    continue;
                if (item.Name == "TreePId" || item.Name == "CreateBy" || item.Name == "UpdateBy")
                    continue;
                if (item.PropertyType.IsClass && item.PropertyType.Name != "String" && item.Name != "Id")
                    continue;
                properties.Add(item);
            }
            return properties;
        }

        /// <summary>
        /// 将数据转换为指定分隔符的字符串
        /// </summary>
        /// <param name="data">可以是实体，或者集合等，与GetDatas方法的返回数据类型一致</param>
        /// <returns></returns>
        public virtual string ConverterData(object data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Dispatch uses the runtime type of data, not EntityType, so an instance of a derived
            // type is converted by its own properties.
            var tempType = data.GetType();
            if (IsDataEntitySubclass(tempType))
            {
                return ConverterDataEntityData(data, tempType);
            }
            return ConverterCommonEntityData(data, tempType);
        }
        /// <summary>
        /// 转换DataEntity实体
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected virtual string ConverterDataEntityData(object data, Type type)
        {
            string strData = string.Empty;
            var dataEntity = data as DataEntity;
            #region 扁平属性处理
            var manageProperties = GetManagedPropertys(type);
            // Columns follow GetPropertys order. A name with no matching managed property is
            // skipped without a separator, which shifts every later column.
            foreach (var property in GetPropertys(type))
            {
                var managedProperty = manageProperties.FirstOrDefault(p => p.Name == property);
                if (managedProperty != null)
                {
                    var propertyValue = dataEntity.GetProperty(managedProperty);

                    // Enums declared outside System namespaces print their ToLabel text. Framework
                    // enums and other values print ToString, and a null value leaves an empty
                    // field.
                    if (managedProperty.PropertyType.IsEnum && !managedProperty.PropertyType.ToString().Contains("System.") && propertyValue != null)
                    {
                        strData += (propertyValue as Enum)?.ToLabel() + Separator.ToString();
                    }
                    else
                    {
                        // Every value, the last included, is followed by Separator, so Code "A"
                        // and Qty 3 give "A|3|".
                        strData += (propertyValue != null ? propertyValue.ToString() : null) + Separator.ToString();
                    }
                }
            }
            #endregion
            return strData;
        }

        #region 转换自定义实体
        /// <summary>
        /// 转换自定义实体
        /// </summary>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual string ConverterCommonEntityData(object data, Type type)
        {
            string strData = string.Empty;
            var propertys = GetPropertys(type);
            foreach (var property in propertys)
            {
                // A name the type does not expose as a public property is skipped, while a null
                // value still contributes an empty field.
                var sourPro = type.GetProperty(property);
                if (sourPro != null)
                {
                    strData += sourPro.GetValue(data)?.ToString() + Separator.ToString();
                }
            }
            return strData;
        }
        #endregion

        /// <summary>
        /// 打印完成后的处理
        /// </summary>
        /// <param name="datas">已打印的数据</param>
        public virtual void Printed(IEnumerable<object> datas)
        {
        }
        #endregion
    }
}
