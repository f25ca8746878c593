using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.LogData;

namespace CYVIVO.MED.Core.AuditTrails
{
    #region 对象关系映射元数据

    /// <summary>
    /// 数据明细与模块中间表 配置
    /// </summary>
    internal class DetailInModuleViewConfig : EntityConfig<DetailInModuleView>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // 对象关系映射
            Meta.MapTable("DTL_IN_MODULE_VIEW").MapAllProperties();
            // 开启幻影
            Meta.EnablePhantoms();
        }
    }

    #endregion
}
