/*
 * Maps the report to table APS_SEC_RES_CAP_REPORT with every property as a column except BeginDate
 * and EndDate, which live only in memory and come from the query criteria.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    internal class SecResourceCapReportConfig : EntityConfig<SecResourceCapReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SEC_RES_CAP_REPORT")
                .MapAllProperties();
            Meta.Property(SecResourceCapReport.BeginDateProperty).DontMapColumn();
            Meta.Property(SecResourceCapReport.EndDateProperty).DontMapColumn();
            Meta.DisablePhantoms();
        }
    }

}
