/*
 * Maps DataTracePackageRetention to the DTRC_PACK_RET table with every property as a column,
 * indexes TraceMainDataId for the controller's lookup, and calls EnableInvOrg.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
    internal class DataTracePackageRetentionConfig : EntityConfig<DataTracePackageRetention>
    {
        /// <inheritdoc />
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_PACK_RET")
                .MapAllProperties();

            Meta.Property(DataTracePackageRetention.TraceMainDataIdProperty)
                .ColumnMeta
                .HasIndex();

            Meta.EnableInvOrg();
        }
    }
}
