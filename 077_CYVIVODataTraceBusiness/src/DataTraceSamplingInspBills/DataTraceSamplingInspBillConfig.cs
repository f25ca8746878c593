/*
 * Maps the traced inspection record to table DTRC_SAMP_BILL, with every property as a column.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    /// <summary>
    /// 配置：追溯-过程检验记录
    /// </summary>
    class DataTraceSamplingInspBillConfig : EntityConfig<DataTraceSamplingInspBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_SAMP_BILL").MapAllProperties();
            // Indexes TraceMainDataId, the key used to fetch one trace's records.
            Meta.Property(DataTraceSamplingInspBill.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            Meta.EnableInvOrg();
        }
    }
}
