namespace CYVIVO.Common.Configs
{
    /// <summary>
    /// 配置项：名称、说明与默认值
    /// </summary>
    public interface IConfig
    {
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 说明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 默认值
        /// </summary>
        ConfigValue DefaultValue { get; }
    }

    /// <summary>
    /// 值类型为 <typeparamref name="V"/> 的配置项
    /// </summary>
    public interface IConfig<V> : IConfig where V : ConfigValue
    {
        /// <summary>
        /// 获取配置值（未保存或无法读取时为默认值）
        /// </summary>
        V GetValue();
    }

    /// <summary>
    /// 全局配置项
    /// </summary>
    public interface IGlobalConfig : IConfig
    {
        /// <summary>
        /// 当前配置值
        /// </summary>
        ConfigValue ConfigValue { get; }
    }

    /// <summary>
    /// 按分类保存值的全局配置项
    /// </summary>
    public interface IGlobalCategoryConfig : IGlobalConfig
    {
    }

    /// <summary>
    /// 按实体类型与分类保存值的模块配置项
    /// </summary>
    public interface IModuleCategoryConfig : IConfig
    {
        /// <summary>
        /// 实体类型
        /// </summary>
        System.Type EntityType { get; set; }
    }

    /// <summary>
    /// 按实体类型保存值、不分分类的模块配置项
    /// </summary>
    public interface IModuleConfig : IModuleCategoryConfig
    {
    }

    /// <summary>
    /// 承载配置值的对象：值的类型与值本身
    /// </summary>
    public interface IConfigValue
    {
        /// <summary>
        /// 配置值
        /// </summary>
        ConfigValue ConfigValue { get; set; }

        /// <summary>
        /// 配置值的类型
        /// </summary>
        System.Type ValueType { get; }
    }
}
