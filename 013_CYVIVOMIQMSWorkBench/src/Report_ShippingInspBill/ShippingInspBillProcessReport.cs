/*
 * Monthly shipping-inspection process report made of ProcessQualifyRateReport plus a Month column.
 * It shares PROCESS_RATE_REPORT with IqcBillProcessReport, and the discriminator
 * OQC_SHIP_INSP_BILL separates its rows from theirs.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillProcessReport
    [RootEntity,Serializable,Label("成品不合格处理情况")]
    public class ShippingInspBillProcessReport : ProcessQualifyRateReport
    {

        #region Month
        /// <summary>
        /// GetFailModeRate matches this by equality with midnight on the 1st of the current month,
        /// so any other time or day stored here never matches.
        /// </summary>
        [Label("月份(记录每个月1号)")]
        public static readonly Property<DateTime> MonthProperty = P<ShippingInspBillProcessReport>.Register(e => e.Month);
 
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

    internal class ShippingInspBillProcessReportConfig : EntityConfig<ShippingInspBillProcessReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("PROCESS_RATE_REPORT").MapAllProperties();
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
