/*
 * Maps detail rows to table SPC_CPK_RPT_DTL with all their properties, gives the Topic column
 * length 2000, and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.CpkReport.Reports
{
	internal class SpcCpkReportDetailConfig : EntityConfig<SpcCpkReportDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_CPK_RPT_DTL")
                .MapAllProperties();
            Meta.Property(SpcCpkReportDetail.TopicProperty)
            .ColumnMeta.HasLength(2000);

            Meta.EnablePhantoms();
        }
    }

}
