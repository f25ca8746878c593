using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.InspectionStandards.Properties;
using CYVIVO.MES.Resources;

namespace CYVIVO.MES.InspectionStandards
{
    internal class ModelInspectionItemConfig : EntityConfig<ModelInspectionItem>
    {
        protected override void ConfigMeta()
        {
            // ModelInspectionItem is stored in table WIP_INSPECTION_ITEM, with every property
            // mapped.
            Meta.MapTable("WIP_INSPECTION_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
