/*
 * Maps ShiftTimeInterval to table APS_SHIFT_TIME with all its properties as columns, and turns off
 * data sync and phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Common.ShiftTypes
{
    internal class ShiftTimeIntervalConfig : EntityConfig<ShiftTimeInterval>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SHIFT_TIME").MapAllProperties();
            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }
    }
}
