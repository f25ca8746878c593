using Microsoft.Extensions.Configuration;

namespace CYVIVO
{
    /// <summary>
    /// 配置节的扩展
    /// </summary>
    public static class ConfigurationSectionExtension
    {
        /// <summary>
        /// 配置节下是否有指定的键
        /// </summary>
        public static bool Contains(this IConfigurationSection section, string key)
            => section != null && section.GetSection(key).Exists();
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 直接设置实体持久化状态的扩展
    /// </summary>
    public static class EntityPersistenceStatusExtension
    {
        /// <summary>
        /// 设为新建（保存时插入）
        /// </summary>
        public static void SetAdded(this Entity entity) => entity.PersistenceStatus = PersistenceStatus.New;

        /// <summary>
        /// 设为已修改（保存时更新）
        /// </summary>
        public static void SetModified(this Entity entity) => entity.PersistenceStatus = PersistenceStatus.Modified;

        /// <summary>
        /// 设为删除（保存时删除）
        /// </summary>
        public static void SetDeleted(this Entity entity) => entity.MarkDeleted();
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 查询时按属性贪婪加载的扩展
    /// </summary>
    public static class EntityQueryerEagerLoadExtension
    {
        /// <summary>
        /// 查询并一并加载指定的引用/子列表属性（eos 为空时不贪婪加载）
        /// </summary>
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, CYVIVO.ManagedProperty.IManagedProperty[] eos)
            where T : Entity
            => queryer.ToList(null, eos == null || eos.Length == 0 ? null : new EagerLoadOptions().LoadWith(eos));
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 属性值直接设置，不经属性变更流程；Phantom 表示由引用实体带出、只读的视图属性
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DirectlySetAttribute : System.Attribute
    {
        /// <summary>
        /// 是否为视图（幻影）属性
        /// </summary>
        public bool Phantom { get; set; }
    }

    /// <summary>
    /// 控制器方法可由客户端直接调用；IsSafe 表示只读、无副作用，可重复调用
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class InvokeAttribute : System.Attribute
    {
        /// <summary>
        /// 是否安全（只读）调用
        /// </summary>
        public bool IsSafe { get; set; }
    }
}
