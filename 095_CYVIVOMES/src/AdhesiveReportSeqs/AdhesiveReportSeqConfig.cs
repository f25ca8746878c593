/*
 * Binds the report sequence entity to table ADHE_REPORT_SEQ, mapping all properties and enabling
 * phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.MES.AdhesiveReportSeqs;

namespace CYVIVO.MES.AdhesiveReportSeqs
{
    internal class AdhesiveReportSeqConfig : EntityConfig<AdhesiveReportSeq>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("ADHE_REPORT_SEQ").MapAllProperties();
			Meta.EnablePhantoms();
		}
    }
}
