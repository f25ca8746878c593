/*
 * Maps the inspection station entity and all of its properties to table SPC_INSP_STATION, and
 * enables phantoms for it.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.InspectionStations
{
    internal class InspectionStationConfig : EntityConfig<InspectionStation>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPC_INSP_STATION").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
