/*
 * Maps DesignFmeaFailure to table FMEA_DSN_FAIL with MapAllProperties and enables phantom records.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.FMEA.Core.FailureCore;

namespace CYVIVO.FMEA.DesignFmea
{
    class DesignFmeaFailureConfig: EntityConfig<DesignFmeaFailure>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_FAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
