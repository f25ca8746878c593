/*
 * Maps ProductBatchCraft to table PROD_BAT_CRAFT, storing every registered property except
 * IsFirst, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 产品批次工艺
    /// </summary>
    internal class ProductBatchCraftConfig : EntityConfig<ProductBatchCraft>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_BAT_CRAFT").MapAllProperties();

            #region IsFirst 字段忽略
            // Comes after MapAllProperties, taking IsFirst back out of the columns that call
            // mapped.
            Meta.Property(ProductBatchCraft.IsFirstProperty).DontMapColumn();
            #endregion

            Meta.EnablePhantoms();
        }
    }
}
