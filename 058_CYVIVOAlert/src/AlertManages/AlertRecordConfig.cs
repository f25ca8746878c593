/*
 * Maps the AlertRecord entity onto the AL_ALERT_REC table with all its properties and enables
 * phantoms, adding no extra validation rules.
 */
namespace CYVIVO.Alert.AlertManages {
    using CYVIVO.MetaModel;

    /// <summary>
    /// 预警记录实体配置
    /// </summary>
    internal class AlertRecordConfig : EntityConfig<AlertRecord> {
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta() {
            Meta.MapTable("AL_ALERT_REC")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
