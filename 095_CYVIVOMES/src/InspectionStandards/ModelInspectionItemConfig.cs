/*
 * Maps the ModelInspectionItem entity onto the WIP_INSPECTION_ITEM table, mapping every property
 * and enabling phantom records.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.InspectionStandards
{
    internal class ModelInspectionItemConfig : EntityConfig<ModelInspectionItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_INSPECTION_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
