/*
 * Defines a scheduled job that extracts and cleans finished-goods-inspection data, setting the
 * inherited Kettle fields and prefixing its log text.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MI.CommonJob;

namespace CYVIVO.MI.QMS.Job
{
    [Job("抽取、清洗成品检验的数据", typeof(JobParameter))]
    public class ShippingInspBillReportJob : MICommonJob
    {
        public ShippingInspBillReportJob() : base()
        {
            this.kettleType = KettleType.Trans;
            // The Trans kind matches the other QMS report jobs; only this path differs.
            this.jobPathName = "QMS\\JOB_ShippingInsp";
        }

        public override void LogToDb(string message)
        {
            this.AddLog(string.Format(@"成品检验-抽取、清洗调度-数据清洗汇总执行，{0}", message));
        }
        public override void ErrorToDb(string message)
        {
            // Errors keep the section prefix and add an exception marker, so they can be told
            // apart from progress entries.
            this.AddLog(string.Format(@"成品检验-抽取、清洗调度执行异常-数据清洗汇总执行异常，{0}", message));
        }
    }
}
