/*
 * Declares the comparison operators and the property-value conditions that make up a simple
 * criteria joined by AND, with its paging and ordering. It also holds global lists of properties
 * that automatic column mapping and the configuration screens leave out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 比较运算
    /// </summary>
    public enum BinaryOp
    {
        Equal,
        NotEqual,
        Greater,
        GreaterEqual,
        Less,
        LessEqual,
        Contains,
        StartsWith,
        EndsWith,
        In,
        NotIn,
    }

    /// <summary>
    /// 属性与值的比较条件
    /// </summary>
    [Serializable]
    public class PropertyMatch
    {
        /// <summary>
        /// The two-argument form compares with Equal.
        /// </summary>
        public PropertyMatch(IManagedProperty property, object value) : this(property, BinaryOp.Equal, value) { }

        public PropertyMatch(IManagedProperty property, BinaryOp op, object value)
        {
            this.Property = property;
            this.Operator = op;
            this.Value = value;
        }

        public IManagedProperty Property { get; }
        public BinaryOp Operator { get; }
        public object Value { get; }
    }

    /// <summary>
    /// 由多个属性条件（And 连接）组成的通用查询条件
    /// </summary>
    [Serializable]
    public class CommonQueryCriteria : IEnumerable<PropertyMatch>
    {
        /// <summary>
        /// Conditions are kept in the order they were added, and enumeration yields them in that
        /// order.
        /// </summary>
        private readonly List<PropertyMatch> _items = new List<PropertyMatch>();

        /// <summary>分页</summary>
        public PagingInfo PagingInfo { get; set; }

        /// <summary>排序</summary>
        public List<OrderInfo> OrderInfoList { get; set; } = new List<OrderInfo>();

        /// <summary>
        /// Null matches are ignored, so Count includes only real conditions; duplicates are kept.
        /// </summary>
        public void Add(PropertyMatch match) { if (match != null) _items.Add(match); }

        /// <summary>加上属性等于值的条件</summary>
        public void Add(IManagedProperty property, object value) => this.Add(new PropertyMatch(property, value));

        public int Count => _items.Count;

        public IEnumerator<PropertyMatch> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>
    /// 实体映射的约定：MapAllProperties 不映射的属性（各 Enable* 扩展方法自己映射）
    /// </summary>
    public static class EntityConvention
    {
        /// <summary>不自动映射到列的属性</summary>
        public static IList<IManagedProperty> ExceptMapColumnProperties { get; } = new List<IManagedProperty>();

        /// <summary>不出现在配置界面的属性</summary>
        public static IList<IManagedProperty> ExceptConfigProperties { get; } = new List<IManagedProperty>();
    }
}
