/*
 * Defines a scheduled job that extracts and cleans incoming-inspection data, setting the inherited
 * Kettle fields and prefixing its log text.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MI.CommonJob;

namespace CYVIVO.MI.QMS.Job
{
    [Job("抽取、清洗来料检验的数据", typeof(JobParameter))]
    public class IqcBillReportJob : MICommonJob
    {
        public IqcBillReportJob() : base()
        {
            this.kettleType = KettleType.Trans;
            // Sets the inherited fields in the constructor, so they hold their values before any
            // other member of this job runs.
            this.jobPathName = "QMS\\JOB_IqcInsp";
        }

        public override void LogToDb(string message)
        {
            this.AddLog(string.Format(@"来料检验-抽取、清洗调度-数据清洗汇总执行，{0}", message));
        }
        public override void ErrorToDb(string message)
        {
            // Errors keep the section prefix and add an exception marker.
            this.AddLog(string.Format(@"来料检验-抽取、清洗调度执行异常-数据清洗汇总执行异常，{0}", message));
        }
    }
}
