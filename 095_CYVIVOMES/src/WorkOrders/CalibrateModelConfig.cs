/*
 * Maps the calibration-device entity to table CALIBRATE_MODEL with all registered properties and
 * enables phantoms for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class CalibrateModelConfig : EntityConfig<CalibrateModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CALIBRATE_MODEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
