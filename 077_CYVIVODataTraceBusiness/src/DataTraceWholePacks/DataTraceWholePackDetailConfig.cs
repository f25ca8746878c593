/*
 * Maps the detail entity and all its properties to the DTRC_WHOLE_PACK_DTL table, indexes the
 * parent id column used to find a pack's rows, and enables phantoms and InvOrg.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Common;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    internal class DataTraceWholePackDetailConfig : EntityConfig<DataTraceWholePackDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_WHOLE_PACK_DTL").MapAllProperties();
            Meta.Property(DataTraceWholePackDetail.DataTraceWholePackIdProperty).ColumnMeta.HasIndex();

            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
