/*
 * Maps MaterialBillDetail to the MATERIAL_BILL_DETAIL table, gives the stocked quantity column a
 * default of 0, keeps the two DontMap quantity properties off the table and turns on entity
 * extension.
 */
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MetaModel;


namespace CYVIVO.MES.MaterialStocks
{
    class MaterialBillDetailConfig : EntityConfig<MaterialBillDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MATERIAL_BILL_DETAIL").MapAllProperties();
            // 设置{已出库数量}的默认值为0
            Meta.Property(MaterialBillDetail.StockedQtyProperty).ColumnMeta.DefaultValue = 0;

            Meta.Property(MaterialBillDetail.StockGroupQtyDontMapProperty).DontMapColumn();
            Meta.Property(MaterialBillDetail.StockQtyDontMapProperty).DontMapColumn();

            //启用实体扩展
            Meta.EnablePhantoms();
        }
    }
}
