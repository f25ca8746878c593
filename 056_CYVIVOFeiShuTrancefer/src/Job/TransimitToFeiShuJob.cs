/*
 * A scheduled job that pushes SMOM data to Feishu. Under a per-organization lock it asks
 * SmomFeiShuController for sync configurations and calls SmomToFeishuSyncService.SyncViewToFeishu
 * once per configuration, logging the count first and then the result for each configuration.
 */
using CYVIVO.FeiShu.Trancefer.FeiShu;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Threading;
using System;

namespace CYVIVO.FeiShu.Trancefer.Job
{
    /// <summary>
    /// 回传飞书信息
    /// </summary>
    [Job("回传飞书信息")]
    public class TransimitToFeiShuJob : JobBase
    {
        /// <summary>
        /// 飞书信息回传
        /// </summary>
        /// <param name="param">执行传入的参数</param>
        protected override void ExecuteJob(object param)
        {
            // The lock key is built from the controller type name and AppRuntime.InvOrg, so
            // concurrent runs for one organization are serialized.
            using (SyncLocker.Lock("回传飞书信息-" + typeof(SmomFeiShuController).FullName + AppRuntime.InvOrg + "!"))
            {
                try
                {
                    var feiShuController = AppRuntime.Service.Resolve<SmomFeiShuController>();
                    var smomToFeishuSyncService = AppRuntime.Service.Resolve<SmomToFeishuSyncService>();

                    EntityList<SmomFeishuSyncConfig> smomFeiShuSynConfigs = feiShuController.GetFeiShuDataBySyncType(); // 查询飞书数据
                    // The ?? 0 lets the start log report zero when no list comes back.
                    this.AddLog(string.Format("开始回传飞书信息，任务配置表头数：{0}", smomFeiShuSynConfigs?.Count ?? 0).L10N());

                    // 同步逻辑：将SMOM视图数据同步到飞书
                    if (smomFeiShuSynConfigs != null && smomFeiShuSynConfigs.Count > 0)
                    {
                        foreach (var smomFeiShuSynConfig in smomFeiShuSynConfigs)
                        {
                            try
                            {
                                // Id is cast to long for the service call; a failure on one
                                // configuration is logged with its Id, and the loop continues with
                                // the next.
                                smomToFeishuSyncService.SyncViewToFeishu((long)smomFeiShuSynConfig.Id);
                                this.AddLog(string.Format("数据ID：{0} 回传飞书成功", smomFeiShuSynConfig.Id).L10N());
                            }
                            catch (Exception ex)
                            {
                                this.AddLog(string.Format("数据ID：{0} 回传飞书失败，原因：{1}", smomFeiShuSynConfig.Id, ex.Message).L10N());
                            }
                        }
                    }

                    this.AddLog("飞书信息回传任务执行完成".L10N());
                }
                catch (Exception ex)
                {
                    // Exceptions outside the loop, such as those from resolving services or
                    // loading configurations, end the run with a single log entry.
                    this.AddLog(("飞书信息回传任务执行异常：" + ex.Message).L10N());
                }
            }
        }
    }
}
