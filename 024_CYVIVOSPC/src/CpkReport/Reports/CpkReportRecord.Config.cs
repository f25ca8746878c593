/*
 * Maps the log entity to table SPC_CPK_LOG with all its properties, gives the Content column
 * length 2000, and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.CpkReport.Reports
{
    internal class CpkReportRecordConfig : EntityConfig<CpkReportRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_CPK_LOG")
                .MapAllProperties();
            Meta.Property(CpkReportRecord.ContentProperty)
                .ColumnMeta.HasLength(2000);
                Meta.EnablePhantoms();
        }
    }
}
