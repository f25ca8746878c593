/*
 * Monthly supplier quality report. It adds a Month value to SuppQualifyRateReport and is stored in
 * SUPPLIER_RATE_MREPORT under the IQC_BILL discriminator.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    [Serializable]
    [RootEntity]
    [Label("来料检验供应商月度分析报表")]
    public class IqcBillSupplierMReport: SuppQualifyRateReport
    {
        /// <summary>
        /// Registered as a managed property, so the Month accessors read and write through
        /// GetProperty and SetProperty rather than a field.
        /// </summary>
        [Label("月份（记录每个月1号）")]
        public static readonly Property<DateTime> MonthProperty = P<IqcBillSupplierMReport>.Register(e => e.Month);

        /// <summary>
        /// 月份（记录每个月1号）
        /// </summary>
        public DateTime Month
        {
            get { return this.GetProperty(MonthProperty); }
            set { this.SetProperty(MonthProperty, value); }
        }
    }

    internal class IqcBillSupplierMReportConfig : EntityConfig<IqcBillSupplierMReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SUPPLIER_RATE_MREPORT")
                .MapAllProperties()
                ;
            Meta.EnableDiscriminator("IQC_BILL");
            Meta.EnablePhantoms();
        }
    }
}
