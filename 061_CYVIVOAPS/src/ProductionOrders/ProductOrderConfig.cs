/*
 * Maps the product order entity to table APS_PRO_ORDER with all properties. It then sets column
 * lengths, enables phantoms and indexes three id columns.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProductionOrders
{
    class ProductOrderConfig : EntityConfig<ProductOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PRO_ORDER").MapAllProperties();
            // These length settings follow MapAllProperties and adjust columns it has already
            // mapped.
            Meta.Property(ProductOrder.ItemNameProperty).ColumnMeta.HasLength(240);

            Meta.Property(ProductOrder.CodeProperty).ColumnMeta.HasLength(160);

            Meta.Property(ProductOrder.SaleNoProperty).ColumnMeta.HasLength(160);

            Meta.EnablePhantoms();

            Meta.Property(ProductOrder.FactoryIdProperty).ColumnMeta.HasIndex();
            Meta.Property(ProductOrder.ItemIdProperty).ColumnMeta.HasIndex();
            Meta.Property(ProductOrder.TopOrderIdProperty).ColumnMeta.HasIndex();
        }
    }
}
