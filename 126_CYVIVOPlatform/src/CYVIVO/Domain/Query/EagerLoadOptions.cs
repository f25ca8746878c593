/*
 * Collects what the loader should fetch along with the queried entities: managed reference or list
 * properties, property names, and whether view properties are read. The fluent LoadWith overloads
 * add to one de-duplicated property list and return the same object, so calls can be chained.
 * Names are resolved only later, when ApplyEager looks each name up on every entity type it loads.
 * Because the property list is shared by all nesting levels, properties for related entities can
 * sit in the same options object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 预加载选项：查询实体时一并加载的引用实体、子列表与视图属性
    /// </summary>
    [Serializable]
    public class EagerLoadOptions
    {
        /// <summary>
        /// Kept free of nulls and duplicates by LoadWith; ApplyEager at each level skips the
        /// properties that do not belong to the entity type being loaded.
        /// </summary>
        private readonly List<IManagedProperty> _properties = new List<IManagedProperty>();

        /// <summary>要一并加载的引用属性与列表属性</summary>
        public IList<IManagedProperty> Properties => _properties;

        /// <summary>是否加载视图属性</summary>
        public bool IsLoadViewProperty { get; set; }

        /// <summary>
        /// Duplicates and blank names are left out by the name constructor; a name that is not
        /// found on a given entity type is ignored there.
        /// </summary>
        private readonly List<string> _propertyNames = new List<string>();

        /// <summary>按名称给出的要一并加载的属性（加载时在各实体类型上查找同名的托管属性）</summary>
        public IList<string> PropertyNames => _propertyNames;

        public EagerLoadOptions() { }

        /// <summary>
        /// 预加载选项：是否加载视图属性，以及按名称给出的要一并加载的引用属性与列表属性
        /// </summary>
        public EagerLoadOptions(bool loadViewProperty, params string[] propertyNames)
        {
            this.IsLoadViewProperty = loadViewProperty;
            // A null array adds nothing; duplicate names are compared with ordinal string
            // equality.
            if (propertyNames != null)
                foreach (var n in propertyNames)
                    if (!string.IsNullOrWhiteSpace(n) && !_propertyNames.Contains(n)) _propertyNames.Add(n);
        }

        /// <summary>
        /// 一并加载引用实体或子列表（属性可属于已加载的任一实体类型，以支持多级加载）
        /// </summary>
        public EagerLoadOptions LoadWith(IManagedProperty property)
        {
            // A null property is ignored and a repeated one is added only once.
            if (property != null && !_properties.Contains(property)) _properties.Add(property);
            return this;
        }

        /// <summary>
        /// 一并加载多个引用实体或子列表
        /// </summary>
        public EagerLoadOptions LoadWith(params IManagedProperty[] properties)
        {
            // Each item goes through the single-property overload, so nulls and duplicates are
            // filtered the same way.
            foreach (var p in properties) this.LoadWith(p);
            return this;
        }

        /// <summary>
        /// 一并加载实体 <typeparamref name="TEntity"/> 的引用实体或子列表属性
        /// </summary>
        public EagerLoadOptions LoadWith<TEntity>(IManagedProperty property) => this.LoadWith(property);

        /// <summary>
        /// 一并加载实体 <typeparamref name="TEntity"/> 上表达式 p =&gt; p.Xxx 所指的引用实体或子列表
        /// </summary>
        public EagerLoadOptions LoadWith<TEntity>(params Expression<Func<TEntity, object>>[] properties)
        {
            // A null array is treated as empty, giving the same options object back unchanged.
            foreach (var property in properties ?? new Expression<Func<TEntity, object>>[0])
            {
                var name = CYVIVO.MetaModel.EntityMetaTyping.NameOf(property);
                var mp = ManagedPropertyRepository.Find(typeof(TEntity), name);
                // An unresolved name yields null, which is neither kind of property, so it throws
                // here as well.
                if (!(mp is CYVIVO.Domain.IRefEntityProperty) && !(mp is CYVIVO.Domain.IListProperty))
                    throw new ArgumentException("实体 " + typeof(TEntity).FullName + " 的 " + name + " 不是引用实体属性或列表属性，不能一并加载。");
                this.LoadWith(mp);
            }
            return this;
        }

        /// <summary>
        /// 一并加载视图属性的值
        /// </summary>
        public EagerLoadOptions LoadWithViewProperty()
        {
            // Also settable through the constructor or the IsLoadViewProperty setter; Load checks
            // this flag to add view columns and to read display values.
            this.IsLoadViewProperty = true;
            return this;
        }
    }

    /// <summary>
    /// 创建预加载选项
    /// </summary>
    public static class DomainEager
    {
        /// <summary>
        /// 查询实体 <typeparamref name="T"/> 的预加载选项
        /// </summary>
        public static EagerLoadOptions Criteria<T>() where T : Entity => new EagerLoadOptions();
    }
}
