/*
 * Maps the per-sample entity to table DTRC_SAMP_BILL_VAL with every registered property as a
 * column, calls EnableInvOrg, and adds no SamplingBillId index.
 */
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.MetaModel;
    internal class DataTraceSamplingInspBillValueConfig : EntityConfig<DataTraceSamplingInspBillValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_SAMP_BILL_VAL").MapAllProperties();

            Meta.EnableInvOrg();
        }
    }
}
