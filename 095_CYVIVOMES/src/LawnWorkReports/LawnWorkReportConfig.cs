/*
 * Maps LawnWorkReport to table MES_Lawn_Workreport with every property except ReportQty and
 * FailQty, calls EnablePhantoms, and declares no validation rules.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.MES.LawnWorkReports
{
    class LawnWorkReportConfig : EntityConfig<LawnWorkReport>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("MES_Lawn_Workreport")
                .MapAllProperties();
            Meta.Property(LawnWorkReport.ReportQtyProperty).DontMapColumn();
            Meta.Property(LawnWorkReport.FailQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }


        protected override void AddValidations(IValidationDeclarer rules)
        {
        }

    }
}
