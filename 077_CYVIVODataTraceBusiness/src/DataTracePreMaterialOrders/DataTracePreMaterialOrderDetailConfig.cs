/*
 * Maps DataTracePreMaterialOrderDetail to the DTRC_PRE_MAT_ORDER_DTL table with every property as
 * a column, indexes the parent id DataTraceId, and calls EnablePhantoms and EnableInvOrg.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    internal class DataTracePreMaterialOrderDetailConfig : EntityConfig<DataTracePreMaterialOrderDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_PRE_MAT_ORDER_DTL")
                .MapAllProperties();

            Meta.Property(DataTracePreMaterialOrderDetail.DataTraceIdProperty)
                .ColumnMeta
                .HasIndex();

            Meta
                .EnablePhantoms();
            Meta
                .EnableInvOrg();
        }
    }
}
