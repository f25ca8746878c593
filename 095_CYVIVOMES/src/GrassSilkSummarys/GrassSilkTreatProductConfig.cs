/*
 * Maps GrassSilkTreatProduct and all its properties to one table, indexes the work order and
 * product id columns, and calls EnablePhantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.GrassSilkSummarys
{
    class GrassSilkTreatProductConfig : EntityConfig<GrassSilkTreatProduct>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_GRASSSILK_TREAT").MapAllProperties();
            Meta.Property(GrassSilkTreatProduct.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(GrassSilkTreatProduct.ProductIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }
}
