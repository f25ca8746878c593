/*
 * Maps the report entity to table SPC_CPK_RPT with all its properties and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.CpkReport.Reports
{
	internal class SpcCpkReportConfig : EntityConfig<SpcCpkReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_CPK_RPT")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }

}
