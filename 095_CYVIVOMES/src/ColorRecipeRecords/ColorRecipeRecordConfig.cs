/*
 * Maps ColorRecipeRecord onto the VIEW_COLOR_RECIPE_REC view with every registered property
 * mapped, then enables phantoms for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ColorRecipeRecords
{
    internal class ColorRecipeRecordConfig : EntityConfig<ColorRecipeRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapView("VIEW_COLOR_RECIPE_REC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
