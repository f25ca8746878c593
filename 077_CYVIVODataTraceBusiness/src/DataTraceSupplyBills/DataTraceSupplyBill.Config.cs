/*
 * Maps the supply bill entity to the DTRC_SUPPLY_BILL table with every property as a column,
 * indexes the trace main data column, and calls EnableInvOrg.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    internal class DataTraceSupplyBillConfig : EntityConfig<DataTraceSupplyBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_SUPPLY_BILL").MapAllProperties();
            Meta.Property(DataTraceSupplyBill.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            Meta.EnableInvOrg();
        }
    }
}
