/*
 * Maps StockCountRange to INV_STOCK_COUNT_RANGE with all properties. It widens nine BaseRange text
 * columns, such as warehouses, areas, items and project numbers, to 4000 characters. It keeps
 * ShowStandard and AnotherDimension out of the table, then calls EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>库存盘点抽盘范围配置</summary>
    internal class StockCountRangeConfig : EntityConfig<StockCountRange>
    {
        /// <summary>元数据配置</summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_COUNT_RANGE").MapAllProperties();
            Meta.Property(BaseRange.WarehousesProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.AreasProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.LoacationsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.AreaIdsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.LocationIdsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.ItemCategorysProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.ItemsProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.ShippersProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseRange.ProjectNosProperty).ColumnMeta.HasLength(4000);
            // These two are excluded after MapAllProperties, so they live only on the entity.
            // Their values are not read back from the table when a range is loaded.
            Meta.Property(StockCountRange.ShowStandardProperty).ColumnMeta.DontMapColumn();
            Meta.Property(StockCountRange.AnotherDimensionProperty).ColumnMeta.DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
