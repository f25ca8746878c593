/*
 * Monthly IQC process report made of ProcessQualifyRateReport plus a Month column. It is mapped to
 * PROCESS_RATE_REPORT under discriminator IQC_BILL, a table the shipping-inspection process report
 * also maps under its own value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    [RootEntity,Serializable]
    [Label("月度来料不合格处理情况")]
    public class IqcBillProcessReport : ProcessQualifyRateReport
    {
        #region Month
        /// <summary>
        /// The label asks for one value per month, stamped on the 1st; a query matching a month
        /// must compare with that same first-of-month value.
        /// </summary>
        [Label("月份(记录每个月1号)")]
        public static readonly Property<DateTime> MonthProperty = P<IqcBillProcessReport>.Register(e => e.Month);
 
        public DateTime Month
        {
            get
            {
                return GetProperty(MonthProperty);
            }
            set
            {
                SetProperty(MonthProperty, value);
            }
        }
        #endregion
    }

    internal class IqcBillProcessReportConfig : EntityConfig<IqcBillProcessReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("PROCESS_RATE_REPORT").MapAllProperties();
            Meta.EnableDiscriminator("IQC_BILL");
            Meta.EnablePhantoms();
        }
    }
}
