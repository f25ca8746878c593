/*
 * Declares small domain contracts: a marker that exempts an entity type from entity rules, the
 * non-generic IEntityList that EntityList implements, the IManipulator audit fields whose creator
 * and updater ids are doubles, and a minimum string length attribute. Only MinLengthAttribute
 * holds data.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 该实体类型不生成、不运行实体业务规则（如日志类实体）；规则拦截器见到此标记即跳过该类型。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class IgnoreEntityRuleAttribute : Attribute { }

    /// <summary>
    /// 实体列表（非泛型的列表接口，EntityList 实现它）
    /// </summary>
    public interface IEntityList : System.Collections.IList
    {
    }

    public abstract partial class EntityList : IEntityList
    {
    }

    /// <summary>
    /// 记录创建人、创建时间、修改人、修改时间的实体（保存时由通用模块盖上当前身份与时间）
    /// </summary>
    public interface IManipulator
    {
        /// <summary>创建人</summary>
        double CreateBy { get; set; }
        /// <summary>创建时间</summary>
        DateTime CreateDate { get; set; }
        /// <summary>修改人</summary>
        double UpdateBy { get; set; }
        /// <summary>修改时间</summary>
        DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// 字符串最小长度（与 <see cref="MaxLengthAttribute"/> 相对；元数据工具据此生成最小长度规则）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MinLengthAttribute : Attribute
    {
        /// <summary>
        /// The length is stored as given. There is no parameterless form, so every use must name a
        /// length.
        /// </summary>
        public MinLengthAttribute(int length) { this.MinLength = length; }

        /// <summary>最小长度</summary>
        public int MinLength { get; private set; }
    }
}
