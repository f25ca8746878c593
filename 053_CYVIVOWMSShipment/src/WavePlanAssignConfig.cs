/*
 * Maps the wave plan allocation entity to table WAVE_PLAN_ASSIGN with all its properties, caps
 * Remark at 500 characters, and enables phantoms.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    internal class WavePlanAssignConfig : EntityConfig<WavePlanAssign>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WAVE_PLAN_ASSIGN")
                .MapAllProperties();
            Meta.Property(WavePlanAssign.RemarkProperty).ColumnMeta.HasLength(500);

            Meta.EnablePhantoms();
        }
    }
}
