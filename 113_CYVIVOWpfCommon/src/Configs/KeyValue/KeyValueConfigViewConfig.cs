/*
 * View configuration for KeyValueConfig. It registers a computed ReadOnly extension property,
 * which is true once an entity is no longer New. It also shows Key and Value in the detail, multi,
 * list and single query views.
 */
namespace CYVIVO.Wpf.Common.Configs.KeyValue
{
    using System;
    using System.Linq.Expressions;

    using CYVIVO;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.KeyValue;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel.View;

    /// <summary>
    /// KeyValueConfig的视图配置
    /// </summary>
    [CompiledPropertyDeclarer]
    internal class KeyValueConfigViewConfig : WPFViewConfig<KeyValueConfig>
    {
        /// <summary>
        /// 配置实体的只读属性
        /// </summary>
        public static readonly Property<bool> ReadOnlyProperty = P<KeyValueConfig>.RegisterExtensionReadOnly<bool>("ReadOnly", typeof(KeyValueConfigViewConfig), new Func<KeyValueConfig, bool>(KeyValueConfigViewConfig.GetReadOnly), new IManagedProperty[] { KeyValueConfig.KeyProperty });

        /// <summary>
        /// 获取实体只读属性值
        /// </summary>
        /// <param name="me">实体引用</param>
        /// <returns>是否只读，true-只读，false-可编辑</returns>
        public static bool GetReadOnly(KeyValueConfig me)
        {
            // A row still being created stays editable. Any other persistence status, Modified
            // included, makes it read-only.
            return me.PersistenceStatus != PersistenceStatus.New;
        }

        /// <summary>
        /// 配置查询视图
        /// </summary>
        protected override void ConfigQueryView()
        {
            View.Property(p => p.Key).Show(ShowInWhere.Detail | ShowInWhere.Multi | ShowInWhere.List | ShowInWhere.Single);
            View.Property(p => p.Value).Show(ShowInWhere.Detail | ShowInWhere.Multi | ShowInWhere.List | ShowInWhere.Single);
        }
    }
}
