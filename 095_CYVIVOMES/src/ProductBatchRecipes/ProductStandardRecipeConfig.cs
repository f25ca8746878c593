/*
 * Maps ProductRecipeRelation to table PRO_RECIPE_REL, maps every registered property, and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 产品标准配方关系
    /// </summary>
    internal class ProductStandardRecipeConfig : EntityConfig<ProductRecipeRelation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRO_RECIPE_REL")
            .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
