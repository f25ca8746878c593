/*
 * Defines the duplicate check for adhesive report sequence records over three properties.
 */
namespace CYVIVO.MES.AdhesiveReportSeqs
{ 
    using System.ComponentModel;
    using CYVIVO.MES.AdhesiveReportSeqs;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;

    [DisplayName("背胶报工顺序表非重复验证规则")]
    [Description("背胶报工顺序表非重复验证规则")]
    public class AdhesiveReportSeqNotDuplicateRule : NotDuplicateRule<AdhesiveReportSeq>
    {
        public AdhesiveReportSeqNotDuplicateRule()
        {
            // Production note, note volume and volume number are the properties the base duplicate
            // rule checks.
            this.Properties.Add(AdhesiveReportSeq.ProductionNoteIdProperty);
        this.Properties.Add(AdhesiveReportSeq.ProductNoteVolumeIdProperty);
        this.Properties.Add(AdhesiveReportSeq.ReportVolumeNoProperty);
            this.MessageBuilder = e => "背胶报工顺序表不能重复".L10N();
        }

    }
}
