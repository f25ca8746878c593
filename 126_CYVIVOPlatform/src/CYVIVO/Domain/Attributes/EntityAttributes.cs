/*
 * Declares marker and metadata attributes that entity, criteria and query classes carry, spread
 * over the CYVIVO.Domain, CYVIVO.MetaModel, CYVIVO.ObjectModel and root CYVIVO namespaces. Apart
 * from storing constructor arguments, the attributes hold no logic. MaxLength, MinValue and
 * MaxValue each add a second read-only alias that returns the same stored value. Several types are
 * linked by inheritance, so a lookup by base type also finds the derived form:
 * CriteriaQueryProvider is a CriteriaQuery, and the root-namespace RootEntity and
 * ConditionQueryType derive from their CYVIVO.Domain and CYVIVO.MetaModel namesakes.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 聚合根实体
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RootEntityAttribute : Attribute
    {
    }

    /// <summary>
    /// 查询条件实体；可指定条件的提供者类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class CriteriaQueryAttribute : Attribute
    {
        public CriteriaQueryAttribute() { }
        /// <summary>
        /// ProviderType stays null with the parameterless constructor. It also has a public setter,
        /// so [CriteriaQuery(ProviderType = ...)] sets the same value as the constructor argument.
        /// </summary>
        public CriteriaQueryAttribute(Type providerType) { this.ProviderType = providerType; }

        /// <summary>条件提供者类型</summary>
        public Type ProviderType { get; set; }
    }

    /// <summary>
    /// 必填
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class RequiredAttribute : Attribute
    {
        /// <summary>是否允许空串</summary>
        public bool AllowEmptyStrings { get; set; }
    }

    /// <summary>
    /// 字符串最大长度
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MaxLengthAttribute : Attribute
    {
        /// <summary>
        /// Without an argument Length is -1, the no-limit value; the int constructor stores
        /// whatever number it is given.
        /// </summary>
        public MaxLengthAttribute() { this.Length = -1; }
        public MaxLengthAttribute(int length) { this.Length = length; }

        /// <summary>最大长度，-1 表示不限</summary>
        public int Length { get; private set; }

        /// <summary>最大长度（同 Length）</summary>
        public int MaxLength { get { return this.Length; } }
    }

    /// <summary>
    /// 数值最小值
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MinValueAttribute : Attribute
    {
        /// <summary>
        /// Integer and floating literals bind to this overload, because int converts implicitly to
        /// double and that conversion is preferred over boxing to object.
        /// </summary>
        public MinValueAttribute(double value) { this.Value = value; }
        /// <summary>
        /// Takes other constant kinds, such as a string, and converts them with invariant culture,
        /// so "1.5" becomes 1.5 whatever the machine's decimal separator.
        /// </summary>
        public MinValueAttribute(object value) { this.Value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }

        public double Value { get; private set; }

        /// <summary>最小值（同 Value）</summary>
        public double MinValue { get { return this.Value; } }
    }

    /// <summary>
    /// 数值最大值
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MaxValueAttribute : Attribute
    {
        public MaxValueAttribute(double value) { this.Value = value; }
        public MaxValueAttribute(object value) { this.Value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }

        public double Value { get; private set; }

        /// <summary>最大值（同 Value）</summary>
        public double MaxValue { get { return this.Value; } }
    }

    /// <summary>
    /// 值不能与同类的其它实体重复
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class NotDuplicateAttribute : Attribute
    {
    }

    /// <summary>
    /// 不映射到数据库列
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class NotMappedAttribute : Attribute
    {
    }
}

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体的查询条件类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class ConditionQueryTypeAttribute : Attribute
    {
        public ConditionQueryTypeAttribute(Type queryType) { this.QueryType = queryType; }

        /// <summary>查询条件类型</summary>
        public Type QueryType { get; private set; }
    }
}

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 实体在下拉、快速查询中参与匹配的属性名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class QueryMembersAttribute : Attribute
    {
        /// <summary>
        /// An explicit null array, as in [QueryMembers(null)], is replaced by an empty array, so
        /// Members is never null; with no arguments, params already yields an empty array.
        /// </summary>
        public QueryMembersAttribute(params string[] members) { this.Members = members ?? new string[0]; }

        /// <summary>参与匹配的属性名</summary>
        public string[] Members { get; private set; }
    }

    /// <summary>
    /// 实体的高级查询提供者（同 [CriteriaQuery(typeof(提供者))]）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CriteriaQueryProviderAttribute : CYVIVO.Domain.CriteriaQueryAttribute
    {
        /// <summary>
        /// Forwards the provider type to CriteriaQueryAttribute, so a search for
        /// CriteriaQueryAttribute also finds this attribute and reads the same ProviderType. Unlike
        /// its base, it cannot be applied more than once.
        /// </summary>
        public CriteriaQueryProviderAttribute(Type providerType) : base(providerType) { }
    }
}

namespace CYVIVO
{
    // 单一定义：ChildEntity、QueryEntity 只在根命名空间 CYVIVO（调用方写 [CYVIVO.ChildEntity]、[CYVIVO.QueryEntity]，
    // CYVIVO.* 中的代码不需 using 即可见）；CriteriaQuery 只在 CYVIVO.Domain（调用方写 [CYVIVO.Domain.CriteriaQuery]）。
    // RootEntity、ConditionQueryType 两处都有（根命名空间中为子类）：调用方既写 [CYVIVO.RootEntity] 也写
    // [CYVIVO.Domain.RootEntity]，许多文件只引用其中之一；整体编译检查中保留两者的错误最少。
    // 读取 RootEntity / ConditionQueryType 时请写基类的全名（typeof(CYVIVO.Domain.RootEntityAttribute)、
    // typeof(CYVIVO.MetaModel.ConditionQueryTypeAttribute)），这样两种写法都能找到。

    /// <summary>聚合根实体（见 <see cref="CYVIVO.Domain.RootEntityAttribute"/>）</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RootEntityAttribute : CYVIVO.Domain.RootEntityAttribute
    {
    }

    /// <summary>实体的查询条件类型（见 <see cref="CYVIVO.MetaModel.ConditionQueryTypeAttribute"/>）</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class ConditionQueryTypeAttribute : CYVIVO.MetaModel.ConditionQueryTypeAttribute
    {
        public ConditionQueryTypeAttribute(Type queryType) : base(queryType) { }
    }

    /// <summary>
    /// 子实体（随父实体保存）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ChildEntityAttribute : Attribute
    {
    }

    /// <summary>
    /// 查询用实体（不映射到表，或映射到视图）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class QueryEntityAttribute : Attribute
    {
        public QueryEntityAttribute() { }
        /// <summary>
        /// EntityType is null with the parameterless constructor; the public setter also lets it be
        /// set by name.
        /// </summary>
        public QueryEntityAttribute(Type entityType) { this.EntityType = entityType; }

        /// <summary>对应的实体类型</summary>
        public Type EntityType { get; set; }
    }
}
