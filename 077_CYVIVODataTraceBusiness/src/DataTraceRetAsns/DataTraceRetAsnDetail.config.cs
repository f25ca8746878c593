/*
 * Maps DataTraceRetAsnDetail to table DTRC_RET_ASN_DTL with every property as a column, indexes
 * the parent-id column used to find a record's lines, and enables the phantom and
 * inventory-organization options.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    internal class DataTraceRetAsnDetailConfig : EntityConfig<DataTraceRetAsnDetail>
    {
        protected override void ConfigMeta()
        {
            // Map Table:
            Meta.MapTable("DTRC_RET_ASN_DTL").MapAllProperties();
            Meta.Property(DataTraceRetAsnDetail.DataTraceRetAsnIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
