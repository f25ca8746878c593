/*
 * Maps AlertPushRecord to table AL_PUSH_REC with all registered properties, sets the SendParam
 * column length to 4000, and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警推送记录配置
    /// </summary>
    internal class AlertPushRecordConfig : EntityConfig<AlertPushRecord>
    {
        /// <summary>
        /// 元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_PUSH_REC").MapAllProperties();
            Meta.Property(AlertPushRecord.SendParamProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
