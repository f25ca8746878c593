/*
 * Maps AlertManage to table AL_ALERT_MANAGE with all registered properties, sets the CancelReason
 * column length to 4000, and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警管理配置
    /// </summary>
    internal class AlertManageConfig : EntityConfig<AlertManage>
    {
        /// <summary>
        /// 元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_ALERT_MANAGE").MapAllProperties();
            Meta.Property(AlertManage.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
