/*
 * Maps the definition–station link entity to table SPC_CHART_INSP_STATION, mapping all its
 * properties and enabling phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    internal class ControlChartInInspStationConfig : EntityConfig<ControlChartInInspStation>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPC_CHART_INSP_STATION").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
