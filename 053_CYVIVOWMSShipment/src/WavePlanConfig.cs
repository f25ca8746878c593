/*
 * Maps WavePlan to the WAVE_PLAN table with every property as a column, excluding none, and
 * enables phantoms.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Shipment
{
    #region B2B 磨合及定义 Start
    #region ImpBoilerplate
    class WavePlanConfig : EntityConfig<WavePlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WAVE_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion
    #endregion B2B 磨合及定义 End
}
