/*
 * Maps DataTraceAgeingRecord to table DTRC_AGE_REC with every registered property as a column,
 * indexes the trace main data id column, and calls EnableInvOrg on the metadata.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    /// <summary>
    /// DataTraceAgeingRecord
    /// </summary>
    class DataTraceAgeingRecordConfig : EntityConfig<DataTraceAgeingRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_AGE_REC").MapAllProperties();
            Meta.Property(DataTraceAgeingRecord.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            Meta.EnableInvOrg();
        }
    }
}
