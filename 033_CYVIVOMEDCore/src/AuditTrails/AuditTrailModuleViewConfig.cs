using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.LogData;

namespace CYVIVO.MED.Core.AuditTrails
{
    #region 对象关系映射元数据

    /// <summary>
    /// 审计追踪模块 配置
    /// </summary>
    internal class AuditTrailModuleViewConfig : EntityConfig<AuditTrailModuleView>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // 对象关系映射
            Meta.MapTable("AT_MODULE_VIEW").MapAllProperties();
            // 列
            Meta.Property(AuditTrailModuleView.KeyProperty).ColumnMeta.HasLength(240);

            // 开启幻影
            Meta.EnablePhantoms();
        }
    }

    #endregion
}
