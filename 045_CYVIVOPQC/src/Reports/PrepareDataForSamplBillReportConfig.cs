/*
 * Maps the sampling-inspection report source entity to its table and indexes its inspection date
 * column.
 */
using CYVIVO.MetaModel;
using CYVIVO.PQC.Reports;

namespace CYVIVO.PQC.Reports
{
    /// <summary>
    /// 抽检检验报表所需数据的视图配置
    /// </summary>
    internal class PrepareDataForSamplBillReportConfig : CYVIVO.MetaModel.EntityConfig<PrepareDataForSamplBillReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_SAMPL_BILL_REPORT").MapAllProperties();  
            Meta.EnablePhantoms();
            // InspectionDateProperty comes from the base report entity; the index serves lookups
            // by that date.
            Meta.Property(PrepareDataForSamplBillReport.InspectionDateProperty).ColumnMeta.HasIndex();
        }
    }
}
