/*
 * Maps ProductLot onto the PRODUCT_LOT table with every property as a column, and widens the Lot
 * and ColorMother columns to 4000 characters.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionNotes.ProductLots
{
    internal class ProductLotConfig : EntityConfig<ProductLot>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRODUCT_LOT").MapAllProperties();

            Meta.Property(ProductLot.LotProperty).ColumnMeta.HasLength(4000);

            Meta.Property(ProductLot.ColorMotherProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
