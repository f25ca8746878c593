/*
 * Maps MeasureRecord to the WIP_MEASURE_RECORD table with all properties mapped and phantoms
 * enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WIP.Repairs
{
    internal class MeasureRecordEntityConfig : EntityConfig<MeasureRecord>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("WIP_MEASURE_RECORD").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
