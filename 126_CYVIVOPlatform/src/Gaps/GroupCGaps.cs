// 平台缺口（C 组）：调用方所用、平台尚未提供的名称。

// 调用方以 ORM.RdbDataProvider 形式引用 CYVIVO.Domain.ORM 命名空间
global using ORM = CYVIVO.Domain.ORM;

namespace CYVIVO.Core.Common.Dao
{
    /// <summary>
    /// 跨多种实体的数据访问类的基类：派生类以 Query&lt;T&gt;()、DB 查询、更新多种实体
    /// </summary>
    public abstract class CompositeDao : CYVIVO.DomainController
    {
    }
}

namespace System
{
    /// <summary>
    /// 日期时间的紧凑文本格式
    /// </summary>
    public static class GroupCDateTimeFormatExtension
    {
        /// <summary>
        /// 以 yyyyMMddHHmmss 输出（如 20240105083000），用于版本号等
        /// </summary>
        public static string ToLongFormat4(this DateTime date) => date.ToString("yyyyMMddHHmmss");
    }
}

namespace CYVIVO.ObjectModel.Attrs
{
    /// <summary>
    /// 标记可在版本间比较的指标属性；IsBigBetter 为 true 表示值越大越好，false 表示越小越好
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class KPICompareAttribute : System.Attribute
    {
        public KPICompareAttribute(bool isBigBetter)
        {
            this.IsBigBetter = isBigBetter;
        }

        /// <summary>
        /// 值越大越好
        /// </summary>
        public bool IsBigBetter { get; }
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 从服务容器解析服务或控制器（规则、处理类等不带 ServiceResolver 成员的类使用）
    /// </summary>
    public static class ServiceResolver
    {
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体子列表的读取
    /// </summary>
    public static class GroupCEntityChildExtension
    {
        /// <summary>
        /// 读取实体中元素类型为 TChild 的子列表（未加载时经数据层加载）；实体没有这种子列表时返回空列表
        /// </summary>
        public static EntityList GetChildProperty<TChild>(this Entity entity) where TChild : Entity
        {
            foreach (var property in CYVIVO.ManagedProperty.ManagedPropertyRepository.GetProperties(entity.GetType()))
            {
                var listProperty = property as IListProperty;
                if (listProperty != null && listProperty.ItemType == typeof(TChild))
                {
                    return entity.GetList(listProperty);
                }
            }
            return new EntityList<TChild>();
        }
    }
}

namespace System.Linq
{
    /// <summary>
    /// 以比较函数去重
    /// </summary>
    public static class GroupCDistinctExtension
    {
        /// <summary>
        /// 按 comparer 判定相等去重，保留每组第一次出现的元素
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> Distinct<T>(this System.Collections.Generic.IEnumerable<T> source, Func<T, T, bool> comparer)
        {
            var result = new System.Collections.Generic.List<T>();
            foreach (var item in source)
            {
                if (!result.Any(p => comparer(p, item))) result.Add(item);
            }
            return result;
        }
    }
}
