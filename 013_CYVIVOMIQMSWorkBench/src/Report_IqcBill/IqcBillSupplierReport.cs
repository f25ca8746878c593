/*
 * All-time supplier quality report for incoming inspection, stored in IQCBILL_SUPP_REPORT under
 * the same IQC_BILL discriminator as the monthly report.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    [Serializable]
    [RootEntity]
    [Label("来料检验供应商分析报表")]
    public class IqcBillSupplierReport : SuppQualifyRateReport
    {
    }

    internal class IqcBillSupplierReportConfig : EntityConfig<IqcBillSupplierReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQCBILL_SUPP_REPORT")
                .MapAllProperties()
                ;
            Meta.EnableDiscriminator("IQC_BILL");
            Meta.EnablePhantoms();
        }
    }
}
