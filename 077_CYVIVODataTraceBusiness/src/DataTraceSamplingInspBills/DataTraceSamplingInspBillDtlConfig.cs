/*
 * Maps the detail entity to table DTRC_SAMP_BILL_DTL, makes every registered property a column,
 * indexes SamplingBillId and calls EnableInvOrg.
 */
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.MetaModel;
    internal class DataTraceSamplingInspBillDtlConfig : EntityConfig<DataTraceSamplingInspBillDtl>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_SAMP_BILL_DTL").MapAllProperties();
            Meta.Property(DataTraceSamplingInspBillDtl.SamplingBillIdProperty).ColumnMeta.HasIndex();
            //数据过滤
            Meta.EnableInvOrg();
        }
    }
}
