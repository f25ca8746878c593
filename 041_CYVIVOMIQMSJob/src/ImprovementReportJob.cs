/*
 * Defines a scheduled job that extracts and cleans improvement-closure-rate data, setting the
 * inherited Kettle fields and prefixing its log text.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MI.CommonJob;

namespace CYVIVO.MI.QMS.Job
{
    [Job("抽取、清洗改善关闭率的数据", typeof(JobParameter))]
    public class ImprovementReportJob : MICommonJob
    {
        public ImprovementReportJob() : base()
        {
            this.kettleType = KettleType.Trans;
            // The Trans kind matches the other QMS report jobs; only this path differs.
            this.jobPathName = "QMS\\JOB_ImproveClose";
        }

        public override void LogToDb(string message)
        {
            this.AddLog(string.Format(@"改善关闭率-抽取、清洗调度-数据清洗汇总执行，{0}", message));
        }
        /// <summary>
        /// A null message formats as empty, so the prefix is still logged.
        /// </summary>
        public override void ErrorToDb(string message)
        {
            this.AddLog(string.Format(@"改善关闭率-抽取、清洗调度执行异常-数据清洗汇总执行异常，{0}", message));
        }
    }
}
