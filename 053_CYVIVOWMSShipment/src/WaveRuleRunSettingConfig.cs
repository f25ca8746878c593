/*
 * Supplies the persistence metadata for WaveRuleRunSetting: the entity is mapped to the
 * WAVE_RULE_RUNSETTING table with all of its registered properties, and phantoms are enabled for
 * it.
 */
using CYVIVO.MetaModel;
using EntityMetaData = CYVIVO.MetaModel.EntityMeta;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 配置运行设置
    /// </summary>
    internal class WaveRuleRunSettingConfig : EntityConfig<WaveRuleRunSetting>
    {
        #region Protected override methods

        /// <summary>
        /// Configure MetaData.
        /// </summary>
        protected override void ConfigMeta()
        {
            EntityMetaData entityMeta = this.Meta;
            #region Map Entity to table
            // MapAllProperties takes every property registered on the entity, including the three
            // rule reference ids, so a newly registered property joins this mapping too.
            entityMeta.MapTable("WAVE_RULE_RUNSETTING")
                .MapAllProperties();
            #endregion

            #region Phantoms
            entityMeta.EnablePhantoms();
            #endregion
        }

        #endregion
    }
}
