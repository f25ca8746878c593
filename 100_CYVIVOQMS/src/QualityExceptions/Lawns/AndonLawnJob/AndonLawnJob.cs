using CYVIVO.Common.Schdules;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;

namespace CYVIVO.QMS.QualityExceptions.Lawns.AndonLawnJob
{
 /// <summary>
 /// 生产异常任务（Andon定时任务，推送异常数据到第三方Andon）
 /// </summary>
    [Job("异常信息自动推送调度", typeof(JobParameter))]
    public class AndonLawnJob : JobBase
    {
    }
}
