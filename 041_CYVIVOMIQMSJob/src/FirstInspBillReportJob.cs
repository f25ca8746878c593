/*
 * Defines a scheduled job, described by its attribute as extracting and cleaning first-inspection
 * pass-rate data, that sets the inherited Kettle fields and prefixes its log text.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MI.CommonJob;

namespace CYVIVO.MI.QMS.Job
{
    [Job("抽取、清洗首检直通率的数据", typeof(JobParameter))]
    public class FirstInspBillReportJob : MICommonJob
    {
        public FirstInspBillReportJob() : base()
        {
            // The Trans kind and this path are the only things that set it apart from the other
            // QMS report jobs.
            this.kettleType = KettleType.Trans;
            this.jobPathName = "QMS\\JOB_FirstInsp";
        }

        public override void LogToDb(string message)
        {
            this.AddLog(string.Format(@"首检-抽取、清洗调度-数据清洗汇总执行，{0}", message));
        }
        public override void ErrorToDb(string message)
        {
            // Errors use the same prefix plus an exception marker.
            this.AddLog(string.Format(@"首检-抽取、清洗调度执行异常-数据清洗汇总执行异常，{0}", message));
        }
    }
}
